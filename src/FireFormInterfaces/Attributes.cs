using System;

namespace FireFormInterfaces
{
    /// <summary>
    /// The form type a print handler serves, such as "1096".
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormTypeAttribute : Attribute
    {
        public FormTypeAttribute(string formType)
        {
            FormType = formType;
        }

        public string FormType { get; }
    }

    /// <summary>
    /// The tax year a print handler serves.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormYearAttribute : Attribute
    {
        public FormYearAttribute(int year)
        {
            Year = year;
        }

        public int Year { get; }
    }

    /// <summary>
    /// The template a print handler fills.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrintAttribute : Attribute
    {
        public PrintAttribute(string template)
        {
            Template = template;
        }

        public string Template { get; }
    }
}
