using System;
using System.Globalization;
using System.Windows.Forms;

namespace rrrClassLibrary
{
  /// <summary>
  /// Ties a TextBox to a currency or a percent value. The text is formatted when the box is left
  /// ("1,234.50" or "15%"); CurrencyDoubleValue reads the amount rounded to cents, and
  /// PercentDoubleValue reads the percent as a fraction ("15%" or "15" gives 0.15). An empty or
  /// unreadable box reads as 0.
  /// </summary>
  public class rrrClsCurrencyPercentTextBox
  {
    public enum enFormat { Currency, Percent }

    public TextBox TextBox { get; private set; }
    public enFormat Format { get; private set; }

    public rrrClsCurrencyPercentTextBox(TextBox tb, enFormat format)
    {
      TextBox = tb;
      Format = format;
      tb.Leave += (s, e) => FormatText();
    }

    public double CurrencyDoubleValue
    {
      get { return Math.Round(ParseNumber(), 2); }
      set { TextBox.Text = Math.Round(value, 2).ToString("N2", CultureInfo.CurrentCulture); }
    }

    public double PercentDoubleValue
    {
      get { return ParseNumber() / 100.0; }
      set { TextBox.Text = (value * 100.0).ToString("0.####", CultureInfo.CurrentCulture) + "%"; }
    }

    /// <summary>Reformats the text; text that is no number is left as typed.</summary>
    public void FormatText()
    {
      double x;
      if (!TryParse(TextBox.Text, out x))
        return;
      if (Format == enFormat.Currency)
        CurrencyDoubleValue = x;
      else
        PercentDoubleValue = x / 100.0;
    }

    private double ParseNumber()
    {
      double x;
      return TryParse(TextBox.Text, out x) ? x : 0;
    }

    private static bool TryParse(string text, out double x)
    {
      NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
      string t = (text ?? "").Replace("%", "").Replace("$", "");
      if (!string.IsNullOrEmpty(nfi.CurrencySymbol))
        t = t.Replace(nfi.CurrencySymbol, "");
      t = t.Trim();
      return double.TryParse(t, NumberStyles.Number, nfi, out x);
    }
  }
}
