/*
 * Validates the typed creator name and flashes a warning for two seconds when CheckNGWorld rejects
 * it; otherwise it stores the name and advances the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameInput : MonoBehaviour
{
    public InputField input;

    public TutorialPrefab prefab;

    public GameObject normal;
    public GameObject ngContains;

    public void NameSet(bool isCheckedOnece = false)
    {
        // Empty input does nothing.
        if (input.text.Length != 0)
        {
            if (!GameMaster.CheckNGWorld(input.text))
            {
                normal.SetActive(false);
                ngContains.SetActive(true);
                CoroutineCommon.CallWaitForSeconds(2f, () =>
                {
                    normal.SetActive(true);
                    ngContains.SetActive(false);
                });
                return;
            }
            SingletonMonoBehaviour<GameMaster>.Instance.CreatorName = input.text;

            prefab.Next();
            // Unless isCheckedOnece is true, the tutorial advances two pages, skipping the page
            // right after this one.
            if (!isCheckedOnece)
            {
                prefab.Next();
            }
        }
    }
}
