/*
 * Serializable holder for one string, so Unity can store it.
 */
using UnityEngine;

[System.Serializable]
public class LanguageClass
{
    public string content;

}
