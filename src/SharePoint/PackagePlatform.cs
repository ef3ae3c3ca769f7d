namespace Renrivan.Licensing.SharePoint {
    /// <summary>
    /// The platform a package is built for.
    /// </summary>
    public enum PackagePlatform {
        SharePoint2010b
    }
}
