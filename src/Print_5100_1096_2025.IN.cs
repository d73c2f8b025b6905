/*
 * Fills 1096 form records into the pages of an embedded PDF template and either returns the result
 * as an in-memory PDF or sends it to a printer. Both public entry points follow the same path.
 * ExtractOperableItems keeps only the I_1096 objects, and each one becomes a list of FieldData.
 * FillFormsData groups those lists into one list per page with numbered field names. A Generate
 * instance built from the RESOURCE_NAME resource then applies each page in order. PrintToPDF saves
 * the result through a temporary file, while Print passes the files from Generate to Render with
 * the pre-printed offsets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FireFormInterfaces;


using FireFormInterfaces.Forms2025;
using FireFormData.Forms2025;
using FireFormCode;
using System.Linq;

namespace FireFormPDF.Forms2025
{
    /// <summary>
    /// These attributes tag the class with form type 1096, year 2025 and a PDF file name; nothing
    /// inside the class reads them.
    /// </summary>
    [FormType("1096")]
    [FormYear(2025)]
    [Print("5100-1096-2025-IN.pdf")]
    public class Print_5100_1096_2025_IN : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Passed to GetManifestResourceStream, so it must match the embedded template's resource
        /// name exactly, or the stream handed to Generate is null.
        /// </summary>
        public const string RESOURCE_NAME = "02566e72-1966-4bcd-8569-cd11194ce5a4";
        /// <summary>
        /// Number of form slots per page in FillFormsData; at 1, every form gets its own page and
        /// every renamed field ends in "1".
        /// </summary>
        public const int FORMS_PER_PAGE = 1;
        /// <summary>
        /// Filters by runtime type, so any object whose class implements I_1096 is kept in its
        /// original order and everything else is dropped without error.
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
            // Checked before the template is loaded, so input with no I_1096 objects fails at once
            // instead of producing an empty document.
            if (list.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            // Holds one FieldData list per form in extraction order; FillFormsData gets it with
            // sameRecipientPerPage true only when FormKind is Change.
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

            // The last argument is true only for PrintType All; pages are then applied one by one
            // in the order FillFormsData returned them.
            Generate generate = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.All);

            foreach (List<FieldData> data in layout)
            {
                generate.ApplyDataToPage(data);
            }

            // GetTempFileName creates an empty file with a unique name; Generate writes the
            // finished PDF there, its bytes are copied into memory and the file is deleted, so the
            // returned stream does not depend on the file.
            string path = Path.GetTempFileName();
            generate.Save(path);
            // return stream from temporary file
            var pdf = new MemoryStream(File.ReadAllBytes(path));
            // Rewound so the caller reads from the first byte.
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

            // SaveToFiles is used here instead of one saved PDF, and Render prints those files
            // shifted by the pre-printed position and size offsets from parameters.
            var files = generate.SaveToFiles();

            Render render = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Returns one FieldData list per page. A field whose name contains "#" gets the form's
        /// slot number appended, so forms sharing a page do not collide on field names; other
        /// fields keep their names.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {

            List<List<FieldData>> output = new List<List<FieldData>>();

            // Change kind: one page per form, with the form's fields repeated once for every slot
            // on the page.
            if (sameRecipientPerPage)
            {//simplistic approach where each form is printed on a single page
                foreach (List<FieldData> form in data)
                {
                    List<FieldData> newUniqueData = new List<FieldData>();

                    // With numberOfFormsPerPage 1, "Total#" becomes "Total#1" and the page holds
                    // one copy of the form plus all of defaultData; with 2 it would hold
                    // "Total#1", "Total#2" and defaultData twice.
                    for (int x = 1; x <= numberOfFormsPerPage; x++)
                    {// rebuild form data with unique field names for each form

                        foreach (FieldData item in form)
                        {
                            // The rename is applied to the value Clone returns rather than to
                            // item.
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
                // formNo is the 1-based slot the current form takes on the page being built.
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
                        // Only defaults whose name ends with the slot number go with this form;
                        // for slot 1, "Field1" is taken and "Field2" is not.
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
                // Keeps a final, partly filled page. With one form per page, every form has
                // already closed its page, so this list is empty here.
                if (newUniqueData.Count > 0)
                {
                    output.Add(newUniqueData);
                }
            }

            return output;
        }
    }
}
