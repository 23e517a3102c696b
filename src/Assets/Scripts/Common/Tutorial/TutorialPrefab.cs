/*
 * Shows a sequence of page objects one at a time. Start opens an escape session, disables the UI
 * cameras, wires the last page's carousel close to Close, and then emits start. OnDisable ends
 * both sessions, unless the camera session was taken by TransferUICameraDisablementSession.
 */
using System;
using UniRx;
using UnityEngine;

public class TutorialPrefab : MonoBehaviour
{
    public GameObject[] prefab;

    /// <summary>
    /// Replays its one value, so subscribers that arrive after Start still see it.
    /// </summary>
    private readonly ReplaySubject<Unit> start = new ReplaySubject<Unit>(1);

    private AsyncSubject<Unit> close;

    private int currentIndex = 0;
    private IEscapeSession escapeSession;

    private System.IDisposable uiCameraDisablementSession;

    public IObservable<Unit> ObserveStart()
    {
        return this.start;
    }

    public IObservable<Unit> ObserveClose()
    {
        return close ?? (close = new AsyncSubject<Unit>());
    }

    public System.IDisposable TransferUICameraDisablementSession()
    {
        var session = this.uiCameraDisablementSession;
        this.uiCameraDisablementSession = null;
        return session;
    }

    private void Start()
    {
        this.escapeSession = EscapeManager.Default.BeginSession();
        this.uiCameraDisablementSession = NguiTouchDisablementManager.Default.DisableAllUICameras();

        var carousel = this.prefab[this.prefab.Length - 1].GetComponent<TutorialCarousel>();
        if (carousel)
        {
            carousel.ObserveClose()
                .TakeUntilDestroy(this.gameObject)
                .SubscribeWithState(this, (_, self) => self.Close());
        }

        this.start.OnNext(Unit.Default);
    }

    private void OnDisable()
    {
        if (this.escapeSession != null)
        {
            this.escapeSession.Dispose();
        }
        if (this.uiCameraDisablementSession != null)
        {
            this.uiCameraDisablementSession.Dispose();
        }
    }

    public void Next()
    {
        prefab[currentIndex++].SetActive(false);
        // Stepping past the last page closes the whole tutorial.
        if (currentIndex >= prefab.Length)
        {
            Close();
        }
        else
        {
            prefab[currentIndex].SetActive(true);
        }
    }

    public void Back()
    {
        // At index 0 this hides page 0, clamps back to 0 and shows it again, so nothing changes.
        prefab[currentIndex--].SetActive(false);
        if (currentIndex < 0)
        {
            currentIndex = 0;
        }
        prefab[currentIndex].SetActive(true);
    }

    private void Close()
    {
        // Destroy takes effect at the end of the frame, so close subscribers still run against a
        // live object.
        Destroy(gameObject);
        if (close != null)
        {
            close.OnNext(Unit.Default);
            close.OnCompleted();
        }
    }
}
