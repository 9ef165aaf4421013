/*
 * Three empty classes with only parameterless constructors; they hold no data and run no code.
 */
using UnityEngine;

public class Knifes
    {
        public Knifes()
        {

        }
    }

 public class KnifeSkins
    {
        public KnifeSkins()
        {

        }
}

public class KnifeSkin
    {
        public KnifeSkin()
        {

        }
    }
