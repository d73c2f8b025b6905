using System.Collections.Generic;

namespace FireFormInterfaces
{
    /// <summary>
    /// A print handler that sends the filled pages to the printer.
    /// </summary>
    public interface IPhysicalPrint
    {
        void Print(List<object> forms, PrintParameters parameters);
    }
}
