namespace Renrivan.Licensing
{
    /// <summary>
    /// Gives the text that an activation key signs.
    /// </summary>
    public interface IActivationData
    {
        string LoadActivationText();
    }
}
