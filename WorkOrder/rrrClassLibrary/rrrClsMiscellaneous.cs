using System;
using System.Collections;
using System.Deployment.Application;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Microsoft.Win32;

namespace rrrClassLibrary
{
  public static class rrrClsMiscellaneous
  {
    /// <summary>
    /// Loads every image in the folder, keyed by its file name without extension (e.g. "Void").
    /// </summary>
    public static Hashtable GetTypeIcons(string tFolder)
    {
      Hashtable colIcons = new Hashtable();
      foreach (string tFile in Directory.GetFiles(tFolder))
        colIcons[Path.GetFileNameWithoutExtension(tFile)] = Image.FromFile(tFile);
      return colIcons;
    }

    /// <summary>
    /// HKCU value as text, or the default when the key or value is missing.
    /// </summary>
    public static string GetRegistryValue(string tKey, string tName, string tDefault)
    {
      object objValue = GetRegistryValue(tKey, tName, (object)null);
      return objValue == null ? tDefault : objValue.ToString();
    }

    /// <summary>
    /// HKCU value as it was set: text and numbers as they are, other objects (Hashtable, Color)
    /// deserialized from the binary value they were saved as.
    /// </summary>
    public static object GetRegistryValue(string tKey, string tName, object objDefault)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(tKey))
      {
        object objValue = key?.GetValue(tName);
        if (objValue == null)
          return objDefault;
        if (objValue is byte[] aBytes)
          using (MemoryStream ms = new MemoryStream(aBytes))
            return new BinaryFormatter().Deserialize(ms);
        return objValue;
      }
    }

    /// <summary>
    /// Text and numbers are stored as such, enums as their number, anything else serialized.
    /// </summary>
    public static void SetRegistryValue(string tKey, string tName, object objValue)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(tKey))
      {
        if (objValue is string || objValue is int)
          key.SetValue(tName, objValue);
        else if (objValue is Enum)
          key.SetValue(tName, Convert.ToInt32(objValue));
        else
          using (MemoryStream ms = new MemoryStream())
          {
            new BinaryFormatter().Serialize(ms, objValue);
            key.SetValue(tName, ms.ToArray(), RegistryValueKind.Binary);
          }
      }
    }

    /// <summary>
    /// True when the value is a number or text that reads as one (currency signs and thousands
    /// separators allowed); the number is then written to xResult, which is left alone otherwise.
    /// </summary>
    public static bool IsDouble(object objValue, ref double xResult)
    {
      if (objValue == null || objValue == DBNull.Value)
        return false;

      double xValue;
      if (objValue is string || !(objValue is IConvertible))
      {
        if (!double.TryParse(objValue.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out xValue))
          return false;
      }
      else
      {
        try { xValue = Convert.ToDouble(objValue); }
        catch { return false; }
      }
      xResult = xValue;
      return true;
    }

    /// <summary>
    /// Checks for and installs a ClickOnce update, telling the user the outcome.
    /// </summary>
    public static void InstallUpdateSyncWithInfo()
    {
      if (!ApplicationDeployment.IsNetworkDeployed)
      {
        MessageBox.Show("This copy was not installed from the network, so it cannot be updated here.", "Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }

      try
      {
        ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;
        if (!ad.CheckForUpdate())
        {
          MessageBox.Show("No update is available.", "Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
          return;
        }
        ad.Update();
        MessageBox.Show("The application has been updated; restart it to use the new version.", "Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
        Application.Restart();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }
  }
}
