namespace FireFormInterfaces.Forms2025
{
    /// <summary>
    /// A 2025 Form 1096; the print handlers print every form that implements it.
    /// </summary>
    public interface I_1096
    {
    }
}
