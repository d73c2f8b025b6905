using System;
using System.Collections.Generic;
using System.Globalization;
using FireFormInterfaces;
using FireFormInterfaces.Forms2025;

namespace FireFormData.Forms2025
{
    /// <summary>
    /// The data of one 2025 Form 1096, Annual Summary and Transmittal of U.S. Information Returns.
    /// </summary>
    public class _1096 : I_1096
    {
        public string FilerName { get; set; }
        /// <summary>Street address, including room or suite number.</summary>
        public string FilerAddress { get; set; }
        /// <summary>City or town, state or province, country, and ZIP or foreign postal code.</summary>
        public string FilerCity { get; set; }
        public string ContactName { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        /// <summary>Box 1.</summary>
        public string EmployerIdentificationNumber { get; set; }
        /// <summary>Box 2.</summary>
        public string SocialSecurityNumber { get; set; }
        /// <summary>Box 3.</summary>
        public int TotalNumberOfForms { get; set; }
        /// <summary>Box 4.</summary>
        public decimal FederalIncomeTaxWithheld { get; set; }
        /// <summary>Box 5.</summary>
        public decimal TotalAmountReported { get; set; }
        /// <summary>Box 6, such as "1099-NEC".</summary>
        public string TypeOfForm { get; set; }
        /// <summary>Box 7.</summary>
        public bool FinalReturn { get; set; }
        public string Title { get; set; }
        public DateTime? Date { get; set; }

        /// <summary>
        /// One field a box, named after its property and "#", where the handlers put the slot number.
        /// </summary>
        public List<FieldData> ToFieldData()
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            var values = new Dictionary<string, string>
            {
                { nameof(FilerName), FilerName },
                { nameof(FilerAddress), FilerAddress },
                { nameof(FilerCity), FilerCity },
                { nameof(ContactName), ContactName },
                { nameof(Telephone), Telephone },
                { nameof(Email), Email },
                { nameof(Fax), Fax },
                { nameof(EmployerIdentificationNumber), EmployerIdentificationNumber },
                { nameof(SocialSecurityNumber), SocialSecurityNumber },
                { nameof(TotalNumberOfForms), TotalNumberOfForms.ToString(culture) },
                { nameof(FederalIncomeTaxWithheld), FederalIncomeTaxWithheld.ToString("0.00", culture) },
                { nameof(TotalAmountReported), TotalAmountReported.ToString("0.00", culture) },
                { nameof(TypeOfForm), TypeOfForm },
                { nameof(FinalReturn), FinalReturn ? "X" : "" },
                { nameof(Title), Title },
                { nameof(Date), Date.HasValue ? Date.Value.ToString("MM/dd/yyyy", culture) : "" },
            };

            List<FieldData> output = new List<FieldData>();
            foreach (KeyValuePair<string, string> value in values)
            {
                output.Add(new FieldData { Name = value.Key + "#", Value = value.Value ?? "" });
            }
            return output;
        }
    }
}
