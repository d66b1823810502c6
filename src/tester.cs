/*
 * Prints each frame whether test is active on its own and in the hierarchy, and "whoops" when it
 * is inactive in the hierarchy.
 */
using UnityEngine;

public class tester : MonoBehaviour
{
    public GameObject test;

    private void Update()
    {
        print(test.activeSelf + " - " + test.activeInHierarchy);
        if(!test.activeInHierarchy) { print("whoops"); }
    }
}
