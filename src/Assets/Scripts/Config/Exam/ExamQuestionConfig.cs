/*
 * One exam question row: an Id, a Question value, one Right answer and three Wrong answers, all
 * stored as ints. Each sits in a private serialized field behind a get/set property with no
 * checks.
 */
using System;
using UnityEngine;

[Serializable]
public class ExamQuestionConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _question;
    /// <summary>
    /// The correct answer is held apart from the three wrong ones, so the right one is known by its
    /// field, not its position; this class keeps no display order.
    /// </summary>
    [SerializeField]
    private int _right;
    [SerializeField]
    private int _wrong1;
    [SerializeField]
    private int _wrong2;
    [SerializeField]
    private int _wrong3;

    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public int Question
    {
        get
        {
            return _question;
        }
        set
        {
            _question = value;
        }
    }

    public int Right
    {
        get
        {
            return _right;
        }
        set
        {
            _right = value;
        }
    }

    public int Wrong1
    {
        get
        {
            return _wrong1;
        }
        set
        {
            _wrong1 = value;
        }
    }

    public int Wrong2
    {
        get
        {
            return _wrong2;
        }
        set
        {
            _wrong2 = value;
        }
    }

    public int Wrong3
    {
        get
        {
            return _wrong3;
        }
        set
        {
            _wrong3 = value;
        }
    }
}
