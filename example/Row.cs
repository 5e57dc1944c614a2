using UnityEngine;

// The layout group of a row (Unity UI's part): lays the children out `spacing` apart along x.
public class Row : MonoBehaviour
{
    public float spacing = 1920f;

    void LateUpdate()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(i * spacing, 0f, 0f);
        }
    }
}
