// Stand-in for UniRx: UniRx.Triggers (observables of a game object's Unity messages, through hidden trigger components).
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        // Publishes on each Update of the game object; completes when it is destroyed.
        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
            => gameObject == null ? Observable.Empty<Unit>() : Trigger<ObservableUpdateTrigger>(gameObject).Notifications;

        // Publishes on each OnDisable of the game object; completes when it is destroyed.
        public static IObservable<Unit> OnDisableAsObservable(this GameObject gameObject)
            => gameObject == null ? Observable.Empty<Unit>() : Trigger<ObservableEnableTrigger>(gameObject).Notifications;

        public static IObservable<Unit> OnDisableAsObservable(this Component component)
            => component == null ? Observable.Empty<Unit>() : component.gameObject.OnDisableAsObservable();

        static T Trigger<T>(GameObject gameObject) where T : Component
        {
            var trigger = gameObject.GetComponent<T>();
            if (trigger == null) trigger = gameObject.AddComponent<T>();
            return trigger;
        }
    }

    internal abstract class ObservableTriggerBase : MonoBehaviour
    {
        Subject<Unit> subject;
        int owner;

        // Instantiate copies a stand-in component's fields: a copy must not publish to the original's subscribers.
        bool Owned => subject != null && owner == GetInstanceID();

        internal IObservable<Unit> Notifications
        {
            get
            {
                if (!Owned)
                {
                    subject = new Subject<Unit>();
                    owner = GetInstanceID();
                }
                return subject;
            }
        }

        protected void Publish()
        {
            if (Owned) subject.OnNext(Unit.Default);
        }

        void OnDestroy()
        {
            if (Owned) subject.OnCompleted();
        }
    }

    internal sealed class ObservableUpdateTrigger : ObservableTriggerBase
    {
        void Update() => Publish();
    }

    internal sealed class ObservableEnableTrigger : ObservableTriggerBase
    {
        void OnDisable() => Publish();
    }
}
