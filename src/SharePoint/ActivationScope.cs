namespace Renrivan.Licensing.SharePoint {
    /// <summary>
    /// Which ids an activation is bound to.
    /// </summary>
    public enum ActivationScope {
        EntireFarm,
        WebApplication,
        SiteCollection,
        SingleServer
    }
}
