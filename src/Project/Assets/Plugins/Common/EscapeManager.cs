/*
 * Routes Escape key presses to the most recently begun session that has not been disposed, so
 * nested screens can each listen for Escape while only the topmost one reacts. Sessions are kept
 * in a list in creation order: BeginSession appends one, and disposing a session removes it. Each
 * session polls Input.GetKeyDown once per frame through its own published stream, which starts on
 * its first subscription and stops when the session is disposed.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Operators;
using UnityEngine;

/// <summary>
/// ESCキー入力を管理するクラス。
/// </summary>
public class EscapeManager
{
    static EscapeManager @default = null;

    public static EscapeManager Default
    {
        get
        {
            // Created on first access and shared for the rest of the run.
            return @default ?? (@default = new EscapeManager());
        }
    }

    List<IEscapeSession> sessionList = new List<IEscapeSession>();

    /// <summary>
    /// ESCキー入力のセッションを開始する。
    /// </summary>
    public IEscapeSession BeginSession()
    {
        return new Session(this);
    }

    bool IsActiveSession(Session session)
    {
        // Only the last entry in the list is active, whatever order sessions are disposed in.
        return sessionList.Count > 0 && sessionList[sessionList.Count - 1] == session;
    }

    class Session : OperatorObservableBase<Unit>, IEscapeSession
    {
        readonly EscapeManager manager;

        IConnectableObservable<Unit> keyDown;
        IDisposable keyDownConnection;
        bool disposed;

        public Session(EscapeManager manager) : base(isRequiredSubscribeOnCurrentThread: true)
        {
            this.manager = manager;
            // Registering in the constructor makes the new session active at once, before anyone
            // subscribes.
            this.manager.sessionList.Add(this);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            // Removing the session makes the one registered before it active again, and stopping
            // the connection ends the per-frame polling for all of this session's observers.
            manager.sessionList.Remove(this);
            if (keyDownConnection != null)
            {
                keyDownConnection.Dispose();
            }
        }

        protected override IDisposable SubscribeCore(IObserver<Unit> observer, IDisposable cancel)
        {
            if (keyDown == null)
            {
                // The polling stream is built and connected once per session, and later
                // subscribers to the same session share it.
                keyDown = Observable.EveryGameObjectUpdate()
                    .Where(_ => Input.GetKeyDown(KeyCode.Escape))
                    .AsUnitObservable()
                    .Publish();
                keyDownConnection = keyDown.Connect();
            }

            return keyDown.Subscribe(new SessionObserver(this, observer, cancel));
        }

        class SessionObserver : OperatorObserverBase<Unit, Unit>
        {
            readonly Session session;

            public SessionObserver(Session parent, IObserver<Unit> observer, IDisposable cancel)
                : base(observer, cancel)
            {
                session = parent;
            }

            public override void OnNext(Unit _)
            {
                // Presses, errors and completion that arrive while another session is on top are
                // dropped, not queued.
                if (!session.manager.IsActiveSession(session))
                {
                    return;
                }

                observer.OnNext(Unit.Default);
            }

            public override void OnError(Exception error)
            {
                if (!session.manager.IsActiveSession(session))
                {
                    return;
                }

                try
                {
                    observer.OnError(error);
                }
                finally
                {
                    Dispose();
                }
            }

            public override void OnCompleted()
            {
                if (!session.manager.IsActiveSession(session))
                {
                    return;
                }

                try
                {
                    observer.OnCompleted();
                }
                finally
                {
                    Dispose();
                }
            }
        }
    }
}
