namespace Renrivan.Licensing.SharePoint {
    /// <summary>
    /// The result of <see cref="ActivationContext.Verify"/>.
    /// </summary>
    public enum ActivationState {
        Valid,
        MissingKey,
        InvalidKey,
        TrialExpired
    }
}
