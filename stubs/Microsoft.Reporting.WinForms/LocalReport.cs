// Stands in for Microsoft's ReportViewer (Microsoft.Reporting.WinForms), which runs only on Windows and is
// not served by the package feed. Only the members the program calls. LocalReport reads the embedded RDLC
// for the report's title, its data sets and its subreports; ReportViewer shows them as text.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum DisplayMode { Normal, PrintLayout }

    public enum ZoomMode { Percent, FullPage, PageWidth }

    public class ServerReport
    {
        public string BearerToken { get; set; }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue) { Name = name; Value = dataSourceValue; }
        public string Name { get; }
        /// <summary>A DataView or a DataTable.</summary>
        public object Value { get; }

        internal DataView Rows => Value as DataView ?? (Value is DataTable t ? new DataView(t) : null);
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
        internal ReportDataSource this[string name] => this.FirstOrDefault(d => d.Name == name);
    }

    public class ReportParameterInfo
    {
        internal ReportParameterInfo(string name, IList<string> values) { Name = name; Values = values; }
        internal string Name { get; }
        public IList<string> Values { get; }
    }

    public class ReportParameterInfoCollection : ReadOnlyCollection<ReportParameterInfo>
    {
        internal ReportParameterInfoCollection(IList<ReportParameterInfo> list) : base(list) { }
        public ReportParameterInfo this[string name] => this.FirstOrDefault(p => p.Name == name);
    }

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public class SubreportProcessingEventArgs : EventArgs
    {
        internal SubreportProcessingEventArgs(ReportParameterInfoCollection parameters) { Parameters = parameters; }
        public ReportParameterInfoCollection Parameters { get; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();
    }

    public class LocalReport
    {
        private string m_tResource;
        private Assembly m_objAssembly;

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public event SubreportProcessingEventHandler SubreportProcessing;

        /// <summary>The resource is looked up in the assembly that sets it, as the real control does.</summary>
        public string ReportEmbeddedResource
        {
            get => m_tResource;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_tResource = value; m_objAssembly = Assembly.GetCallingAssembly(); }
        }

        internal ReportDefinition LoadDefinition(string tResource)
        {
            if (tResource == null) throw new InvalidOperationException("The report definition for the report has not been specified.");
            Stream s = m_objAssembly?.GetManifestResourceStream(tResource) ??
                       AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                           .Select(a => a.GetManifestResourceStream(tResource)).FirstOrDefault(x => x != null);
            if (s == null) throw new FileNotFoundException("The report definition for report '" + tResource + "' has not been specified.");
            using (s) return new ReportDefinition(XDocument.Load(s));
        }

        /// <summary>A subreport's definition sits beside the main report: same resource prefix, its ReportName.</summary>
        internal string SubreportResource(string tReportName)
        {
            int i = m_tResource.LastIndexOf('.', m_tResource.Length - ".rdlc".Length - 1);
            return m_tResource.Substring(0, i + 1) + tReportName + ".rdlc";
        }

        internal SubreportProcessingEventArgs OnSubreportProcessing(SubreportDefinition sub, DataRowView row)
        {
            var args = new SubreportProcessingEventArgs(new ReportParameterInfoCollection(sub.Parameters.Select(p =>
                new ReportParameterInfo(p.Key, new List<string> { Evaluate(p.Value, row) })).ToList()));
            SubreportProcessing?.Invoke(this, args);
            return args;
        }

        /// <summary>"=Fields!X.Value" reads column X of the row; anything else is a constant.</summary>
        private static string Evaluate(string tExpr, DataRowView row)
        {
            // Only a bare "=Fields!X.Value" reference is worked out here, and any other expression
            // (a parameter, arithmetic, a function call) reaches the SubreportProcessing handler
            // as its literal text. The real LocalReport evaluates the full RDL expression language
            // before it raises that event.
            Match m = Regex.Match(tExpr ?? "", @"^=\s*Fields!(\w+)\.Value\s*$");
            return m.Success ? Convert.ToString(row[m.Groups[1].Value]) : tExpr;
        }
    }

    internal class DataSetDefinition
    {
        public string Name;
        public List<string> Fields;
    }

    internal class SubreportDefinition
    {
        public string ReportName;
        public string DataSetName;   // the data set of the region it repeats in
        public List<KeyValuePair<string, string>> Parameters;
    }

    /// <summary>What the stand-in reads from an RDLC file: the title textbox, the data sets, the subreports.</summary>
    internal class ReportDefinition
    {
        public string Title;
        public List<DataSetDefinition> DataSets;
        public List<SubreportDefinition> Subreports;

        public ReportDefinition(XDocument doc)
        {
            Func<XElement, string, IEnumerable<XElement>> all = (e, n) => e.Descendants().Where(x => x.Name.LocalName == n);
            Func<XElement, string, string> val = (e, n) => e.Elements().FirstOrDefault(x => x.Name.LocalName == n)?.Value;

            // Only a textbox named "Title" is read, and only its first Value. The real control
            // renders every report item of the layout (other textboxes, images, charts, page
            // headers and footers), and this reader ignores all of them.
            XElement title = all(doc.Root, "Textbox").FirstOrDefault(t => (string)t.Attribute("Name") == "Title");
            Title = title == null ? "" : all(title, "Value").FirstOrDefault()?.Value ?? "";
            DataSets = all(doc.Root, "DataSet").Select(d => new DataSetDefinition
            {
                Name = (string)d.Attribute("Name"),
                Fields = all(d, "Field").Select(f => val(f, "DataField") ?? (string)f.Attribute("Name")).ToList()
            }).ToList();
            // A subreport is tied to the data set of the nearest enclosing Tablix only. A
            // subreport placed directly in the body gets a null DataSetName, so the viewer never
            // shows it, whereas the real control renders such a subreport once.
            Subreports = all(doc.Root, "Subreport").Select(s => new SubreportDefinition
            {
                ReportName = val(s, "ReportName"),
                DataSetName = s.Ancestors().Where(a => a.Name.LocalName == "Tablix").Select(a => val(a, "DataSetName")).FirstOrDefault(),
                Parameters = all(s, "Parameter").Select(p => new KeyValuePair<string, string>((string)p.Attribute("Name"), val(p, "Value"))).ToList()
            }).ToList();
        }
    }
}
