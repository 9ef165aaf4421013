/*
 * Holds the label and sprite references for a character list entry and logs an error at Start if
 * any of the six is unbound; it fills nothing itself.
 */
using UnityEngine;

public class CharacterItem : MonoBehaviour {


    public UILabel characterName;  
    public UISprite characterSpr;
    public UISprite attackSpr;
    public UISprite lockSpr;  

    public UISprite pieceSpr;
    public UILabel pieceText; 

    // Use this for initialization
    void Start () {

        if(characterName == null
            || characterSpr == null 
            || attackSpr == null
            || lockSpr == null
            || pieceSpr == null
            || pieceText == null)
        {
            Debug.LogError("character item has error");
        }
    }
}
