/*
 * Fills 1096 form records into the pages of an embedded PDF template and either returns the PDF in
 * memory or prints it. Both public methods share one path. ExtractOperableItems selects the I_1096
 * objects, and each one is turned into a FieldData list. FillFormsData arranges those lists into
 * per-page lists with numbered field names. Generate, loaded from the RESOURCE_NAME resource,
 * applies the pages in order. PrintToPDF round-trips the output through a temporary file, while
 * Print hands the generated files to Render with the pre-printed offsets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FireFormInterfaces;

using FireFormInterfaces.Forms2025;
using FireFormData.Forms2025;
using System.Linq;
using FireFormCode;

namespace FireFormPDF.Forms2025
{
    /// <summary>
    /// These attributes mark the class with form type 1096, year 2025 and a PDF file name; the
    /// class body never reads them.
    /// </summary>
    [FormType("1096")]
    [FormYear(2025)]
    [Print("5100-1096-2025-OUTPUT.pdf")]
    public class Print_5100_1096_2025_OUTPUT : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Used with GetManifestResourceStream; if it does not match the embedded template's
        /// resource name exactly, Generate receives a null stream.
        /// </summary>
        public const string RESOURCE_NAME = "d84d309c-c537-481e-ab1c-c4413f1c57f7";
        /// <summary>
        /// Slots per page for FillFormsData; at 1, each form prints alone and each renamed field
        /// gets the suffix "1".
        /// </summary>
        public const int FORMS_PER_PAGE = 1;
        /// <summary>
        /// Keeps, in input order, each object whose runtime type implements I_1096 and silently
        /// skips the rest.
        /// </summary>
        public List<I_1096> ExtractOperableItems(List<Object> objects)
        {
            Type type = typeof(I_1096);
            List<I_1096> output = objects.Where(p => type.IsAssignableFrom(p.GetType())).Select(p => (I_1096)p).ToList();
            return output;
        }


        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            List<I_1096> list = ExtractOperableItems(forms);
            // Rejects input with no I_1096 objects before any template work starts, rather than
            // producing an empty document.
            if (list.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            // Collects one FieldData list per form; FillFormsData gets it with
            // sameRecipientPerPage true only for FormKind Change.
            List<List<FieldData>> fieldsData = new List<List<FieldData>>();

            //iterate through the forms
            foreach (I_1096 item in list)
            {
                var instance = item as FireFormData.Forms2025._1096;
                var data = instance.ToFieldData();
                fieldsData.Add(data);
            }

            // fill forms/page data
            var layout = FillFormsData(fieldsData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Change, parameters.DefaultData);


            Assembly assembly = Assembly.GetExecutingAssembly();

            Stream stream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            // The final flag is true only when PrintType is All; each page list is then applied in
            // layout order.
            Generate generate = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.All);

            foreach (List<FieldData> data in layout)
            {
                generate.ApplyDataToPage(data);
            }

            // The empty temporary file receives the saved PDF, whose bytes are copied into memory
            // before the file is deleted, so the caller holds no file handle.
            string path = Path.GetTempFileName();
            generate.Save(path);
            // return stream from temporary file
            var pdf = new MemoryStream(File.ReadAllBytes(path));
            // Rewound so reading starts from the first byte.
            pdf.Position = 0;
            File.Delete(path);

            return pdf;
        }

        public void Print(List<object> forms, PrintParameters parameters)
        {
            List<I_1096> list = ExtractOperableItems(forms);
            if (list.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> fieldsData = new List<List<FieldData>>();

            //iterate through the forms
            foreach (I_1096 item in list)
            {
                var instance = item as FireFormData.Forms2025._1096;
                var data = instance.ToFieldData();
                fieldsData.Add(data);
            }


            // fill forms/page data
            var layout = FillFormsData(fieldsData, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Change, parameters.DefaultData);


            Assembly assembly = Assembly.GetExecutingAssembly();

            Stream stream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate generate = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.All);

            foreach (List<FieldData> data in layout)
            {
                generate.ApplyDataToPage(data);
            }

            // Print uses SaveToFiles rather than Save, and Render sends those files to print with
            // the pre-printed position and size offsets.
            var files = generate.SaveToFiles();

            Render render = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Builds one FieldData list per page. Names containing "#" get the form's slot number
        /// appended to keep forms on the same page apart; other names stay as they are.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {

            List<List<FieldData>> output = new List<List<FieldData>>();

            // Change kind: each form gets its own page, and its fields are repeated for every
            // slot.
            if (sameRecipientPerPage)
            {//simplistic approach where each form is printed on a single page
                foreach (List<FieldData> form in data)
                {
                    List<FieldData> newUniqueData = new List<FieldData>();

                    // For 1 slot per page, "Amount#" becomes "Amount#1" and defaultData is
                    // appended once; for 2 slots, "Amount#1" and "Amount#2" appear and defaultData
                    // is appended twice.
                    for (int x = 1; x <= numberOfFormsPerPage; x++)
                    {// rebuild form data with unique field names for each form

                        foreach (FieldData item in form)
                        {
                            // The name change is made on the value Clone returns, not on item.
                            FieldData copy = item.Clone();
                            if (copy.Name.Contains("#"))
                            {
                                copy.Name = copy.Name + x.ToString();
                            }

                            newUniqueData.Add(copy);
                        }

                        if (defaultData.Count > 0)
                        {
                            newUniqueData.AddRange(defaultData);
                        }
                    }
                    output.Add(newUniqueData);
                }
            }
            else
            {
                // formNo tracks the 1-based slot of the current form on the page in progress.
                int formNo = 1;
                List<FieldData> newUniqueData = new List<FieldData>();
                foreach (List<FieldData> form in data)
                {
                    // rebuild form data with unique field names for each form
                    foreach (FieldData item in form)
                    {
                        
                        FieldData copy = item.Clone();
                        if (copy.Name.Contains("#"))
                        {
                            copy.Name = copy.Name + formNo.ToString();
                        }
                        newUniqueData.Add(copy);
                    }
                    if (defaultData.Count > 0)
                    {
                        // Only defaults whose name ends with the current slot number join this
                        // form; slot 1 takes "Field1" and skips "Field2".
                        var tempDefaultData = defaultData.Where(x => x.Name.EndsWith(formNo.ToString())).ToList();
                        newUniqueData.AddRange(tempDefaultData);
                    }

                    //when page needs to be finalized, add it to the output
                    if (formNo >= numberOfFormsPerPage)
                    {
                        output.Add(newUniqueData);
                        formNo = 0;
                        newUniqueData = new List<FieldData>();
                    }

                    formNo++;

                }
                // Adds a trailing partial page if one exists. With one form per page, this list is
                // always empty after the loop.
                if (newUniqueData.Count > 0)
                {
                    output.Add(newUniqueData);
                }
            }

            return output;
        }
    }
}
