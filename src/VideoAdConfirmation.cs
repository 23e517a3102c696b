using System;
using UniRx;

/// <summary>
/// Video ad confirmation.
/// </summary>
public static class VideoAdConfirmation {

    /// <summary>
    /// OK confirmation.
    /// </summary>
    public static IVideoAdConfirmation OK() {
        // Shared instance. Its Show always returns true at once, so the ad plays without asking
        // the user.
        return OKConfirmation.Default;
    }

    // OK confirmation
    private class OKConfirmation : IVideoAdConfirmation {

        public static OKConfirmation Default = new OKConfirmation();

        public OKConfirmation() {}

        public IObservable<bool> Show() {
            return Observable.Return(true);
        }
    }
}
