/*
 * Runs a paged carousel inside a tutorial: the content slides horizontally to the current page
 * while a dot and localized body text mark it. pageIndex is the single source of the current page.
 * Every input path, whether the next button, a drag, the arrow keys or the escape session opened
 * once the tutorial starts, ends in SelectPage or in raising close. Pressing next on the last page
 * raises close, which TutorialPrefab uses to shut the whole tutorial.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UniRxExtensions;
using UnityEngine;
using UnityEngine.UI;

public class TutorialCarousel : MonoBehaviour
{
    public TutorialPrefab tutorial;

    public Sprite activeDotSprite;
    public Sprite inactiveDotSprite;

    public RectTransform content;

    public Text bodyText;

    public Image[] dots;

    public Button nextButton;

    public string[] bodyKeys;

    /// <summary>
    /// Created lazily by ObserveClose; close is raised only if something asked for it first.
    /// </summary>
    private AsyncSubject<Unit> close;

    /// <summary>
    /// Starts at 0, so the page-0 slide runs as soon as Start subscribes.
    /// </summary>
    private readonly BehaviorSubject<int> pageIndex = new BehaviorSubject<int>(0);

    private IEscapeSession escapeSession;

    public IObservable<Unit> ObserveClose()
    {
        return close ?? (close = new AsyncSubject<Unit>());
    }

    private void OnDestroy()
    {
        this.pageIndex.Dispose();
        if (escapeSession != null)
        {
            escapeSession.Dispose();
        }
    }

    /// <summary>
    /// Emits one (begin, end) pair per drag. GetDragPosition gives no value while nothing is
    /// dragged, so pairing each sample with the previous one finds the release where Current has no
    /// value, and Previous then holds the last held position. Share keeps one Update stream for
    /// both stages, and RepeatSafe restarts the search for the next drag.
    /// </summary>
    private static IObservable<Tuple<Vector3, Vector3>> ObserveDragAndDrop(GameObject host)
    {
        var touch = host.UpdateAsObservable()
            .Select(_ => TouchUtils.GetDragPosition())
            .Share();
        return touch.TakeFirst(x => x.HasValue)
            .ContinueWith(
                begin => touch.StartWith(begin)
                    .Pairwise()
                    .TakeFirst(pair => !pair.Current.HasValue)
                    .Select(pair => Tuple.Create(begin.Value, pair.Previous.Value)))
            .RepeatSafe();
    }

    private void Start()
    {
        this.pageIndex
            .Select(index => new ShowPageObservable(this.content, index))
            .Switch()
            .TakeUntilDestroy(this.gameObject)
            .Subscribe();

        this.nextButton.onClick
            .AsObservable()
            .SubscribeWithState(this, (_, self) => self.GoToNextPage());

        ObserveDragAndDrop(this.gameObject)
            .Select(tuple => tuple.Item2 - tuple.Item1)
            .Where(vector => vector.magnitude >= 3f)
            .Subscribe(
                vector =>
                {
                    // A rightward drag shows the previous page, as the content follows the finger.
                    if (vector.x > 0f)
                    {
                        this.GoToPreviousPage();
                    }
                    else if (vector.x < 0f)
                    {
                        this.GoToNextPage();
                    }
                });

        this.SelectPage(0);

        this.tutorial.ObserveStart()
            .Take(1)
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(_ =>
            {
                // Each escape signal from this session steps back one page instead of closing.
                this.escapeSession = EscapeManager.Default.BeginSession();
                this.escapeSession.TakeUntilDestroy(this.gameObject)
                    .Subscribe(__ => this.GoToPreviousPage());
            });
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            GoToPreviousPage();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            GoToNextPage();
        }
    }

    private void GoToPreviousPage()
    {
        this.SelectPage(this.pageIndex.Value - 1);
    }

    private void GoToNextPage()
    {
        // On the last page, next means finish: close fires instead of moving to another page.
        if (this.pageIndex.Value == this.dots.Length - 1)
        {
            if (this.close != null)
            {
                this.close.OnNext(Unit.Default);
                this.close.OnCompleted();
            }
            return;
        }
        this.SelectPage(this.pageIndex.Value + 1);
    }

    private void SelectPage(int index)
    {
        // Out-of-range indices are ignored, so going back from page 0 does nothing. bodyKeys needs
        // at least as many entries as dots.
        if (0 <= index && index < this.dots.Length)
        {
            this.pageIndex.OnNext(index);
            this.SelectDot(index);
            this.SelectBody(index);
            if (index == this.dots.Length - 1)
            {
                this.nextButton.GetComponentInChildren<Text>().text = Localization.Get("tutorial_close", true);
            }else
            {
                this.nextButton.GetComponentInChildren<Text>().text = Localization.Get("tutorial_next", true);
            }
        }
    }

    private void SelectDot(int index)
    {
        for (var i = 0; i < this.dots.Length; i++)
        {
            this.dots[i].sprite = this.inactiveDotSprite;
        }
        this.dots[index].sprite = this.activeDotSprite;
    }

    private void SelectBody(int index)
    {
        this.bodyText.text = Localization.Get(this.bodyKeys[index], true);
    }

    private class ShowPageObservable : IObservable<Unit>
    {
        private const float DURATION = 0.2f;

        private readonly RectTransform page;
        private readonly int index;

        public ShowPageObservable(RectTransform page, int index)
        {
            this.page = page;
            this.index = index;
        }

        public System.IDisposable Subscribe(IObserver<Unit> observer)
        {
            var from = this.page.anchoredPosition;
            // Each page is 1000 units wide: index 2 targets x = -2000 with y unchanged, lerped
            // from the current position over 0.2 seconds.
            var to = new Vector2(-1000f * this.index, this.page.anchoredPosition.y);
            return ObservableTween.Timer(DURATION, 0f, 1f)
                .Select(t => Vector2.Lerp(from, to, t))
                .Subscribe(x =>
                {
                    this.page.anchoredPosition = x;
                    observer.OnNext(Unit.Default);  // 非同期
                    observer.OnCompleted();
                });
        }
    }
}
