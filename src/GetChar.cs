using UnityEngine;

public class GetChar : MonoBehaviour
{
    public char myChar;
    // Start is called before the first frame update
    void Start()
    {
        TextMesh tm = GetComponent<TextMesh>();
        // An empty TextMesh text throws here.
        myChar = tm.text[0];
    }
}
