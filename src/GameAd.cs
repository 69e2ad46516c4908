/*
 * Declares a string stack Unity can serialize and an ad manager whose menu ad does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class StackString : Stack<string>
{
}

public class GameAd : AdManager
{
    string menu_inter;
    public void MenuAd()
    {
    }
}
