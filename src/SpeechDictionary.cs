/*
 * Holds a list of speech lines; Scenes.Speech fills it with three lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeechDictionary : MonoBehaviour
{
    public List<string> speechsList;
}
