/*
 * Builds a scrolling number drum of zero-padded labels and keeps the centered number in _time.
 * Create starts a coroutine that fills the drum only once, waits frames so the layout components
 * can settle, and centers on the requested index. It then listens for user centering, which
 * updates _time by parsing the text of the centered label.
 */
using System.Collections;
using UnityEngine;

public class DrumUIItem : MonoBehaviour
{
    [SerializeField]
    private GameObject _EmptyGameObject;

    [SerializeField]
    private GameObject _timeItemPrefab;

    [SerializeField]
    private int timeNum;

    public int _time;

    public void Create(int center)
    {
        StartCoroutine(CreateTime(center));
    }

    private IEnumerator CreateTime(int center)
    {
        UICenterOnChild hourCenterOnChild = this._EmptyGameObject.GetComponent<UICenterOnChild>();

        if (this.transform.childCount == 0)
        {
            // Labels run from 00 to timeNum inclusive, so timeNum 59 gives 60 children; the
            // two-digit padding keeps the alphabetical sort below in numeric order up to 99.
            for (int i = 0; i <= timeNum; i++)
            {
                GameObject child = NGUITools.AddChild(this._EmptyGameObject, _timeItemPrefab);
                UILabel label = child.GetComponent<UILabel>();
                string num = i.ToString("D2");
                child.name = num;
                label.text = num;
            }
            yield return 0;

            var timeWrap = this._EmptyGameObject.GetComponent<UIWrapContent>();
            timeWrap.SortAlphabetically();
            timeWrap.WrapContent();
        }
        else
        {
            yield return 0;
            hourCenterOnChild.CenterOn(this._EmptyGameObject.transform.GetChild(0).transform);
        }
        yield return 0;
        // The child index matches the label value only because of the sorted padded names, so
        // center 5 lands on "05".
        hourCenterOnChild.CenterOn(this._EmptyGameObject.transform.GetChild(center).transform);
        hourCenterOnChild.onCenter = OnTimeItemCenter;
        _time = center;
    }

    public void OnTimeItemCenter(GameObject go)
    {
        _time = int.Parse(go.GetComponent<UILabel>().text);
    }
}
