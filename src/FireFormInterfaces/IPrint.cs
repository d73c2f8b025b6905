using System.Collections.Generic;
using System.IO;

namespace FireFormInterfaces
{
    /// <summary>
    /// A print handler that turns forms into a filled PDF.
    /// </summary>
    public interface IPrint
    {
        Stream PrintToPDF(List<object> forms, PrintParameters parameters);
    }
}
