/*
 * Holds an inspector-set string array; Awake does nothing.
 */
using UnityEngine;

public class CameraSpcData : MonoBehaviour
{

    public string[] list;

    void Awake()
    {
    }
}
