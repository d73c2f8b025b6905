using System.Collections.Generic;
using System.Drawing;

namespace FireFormInterfaces
{
    /// <summary>
    /// Steers a print job. The offsets, in points, line the values up with preprinted paper.
    /// </summary>
    public class PrintParameters
    {
        public enum FormKindEnum { Original, Change }

        public enum PrintTypeEnum { All, DataOnly }

        public FormKindEnum FormKind { get; set; } = FormKindEnum.Original;
        public PrintTypeEnum PrintType { get; set; } = PrintTypeEnum.All;
        public bool IsDraft { get; set; }
        public List<FieldData> DefaultData { get; set; } = new List<FieldData>();
        public PointF PrePrintedOffset { get; set; }
        public SizeF PrePrintedSizeOffset { get; set; }
    }
}
