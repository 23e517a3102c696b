/*
 * Steps through message objects, hiding the current one and showing the next; after the last one
 * it advances the parent tutorial instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialMessage : MonoBehaviour
{
    public TutorialPrefab parent;

    public GameObject[] prefab;

    private int currentIndex = 0;

    public void Next()
    {
        prefab[currentIndex++].SetActive(false);
        if (currentIndex >= prefab.Length)
        {
            parent.Next();
        }
        else
        {
            prefab[currentIndex].SetActive(true);
        }
    }
}
