using System.Collections.Concurrent;
using System.Diagnostics;
using WorkOrder.Utils;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WorkOrder.C3.Tests;

/// <summary>
/// A pseudo-terminal pair made by socat: the program opens AppPort, the test plays the device on
/// the other end, reading the frames the program sends and writing replies.
/// </summary>
public sealed class PtyDevice : IDisposable
{
    private readonly Process socat;
    private readonly FileStream reader;
    private readonly FileStream writer;
    private readonly BlockingCollection<byte> received = new();
    public string AppPort { get; }

    public PtyDevice()
    {
        var dir = Directory.CreateTempSubdirectory("c3pty").FullName;
        AppPort = Path.Combine(dir, "app");
        var devPort = Path.Combine(dir, "dev");
        socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={devPort} pty,raw,echo=0,link={AppPort}") { UseShellExecute = false });
        for (int i = 0; i < 100 && !(File.Exists(AppPort) && File.Exists(devPort)); i++) Thread.Sleep(50);
        reader = new FileStream(devPort, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
        writer = new FileStream(devPort, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
        new Thread(() =>
        {
            var buf = new byte[4096];
            try
            {
                int n;
                while ((n = reader.Read(buf, 0, buf.Length)) > 0)
                    for (int i = 0; i < n; i++) received.Add(buf[i]);
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();
    }

    /// <summary>
    /// The next whole frame the program sent: an RDTP frame by its length field, a BDTP frame as
    /// its 128 bytes.
    /// </summary>
    public byte[] NextFrame(int timeoutMs = 8000)
    {
        var frame = new List<byte>();
        int total = 14;
        while (frame.Count < total)
        {
            Assert.True(received.TryTake(out var b, timeoutMs), "no frame from the program");
            frame.Add(b);
            if (frame.Count == 4 && frame[0] == 'B') total = 128;
            if (frame.Count == 14 && frame[0] == 'R') total = 14 + frame[12] + frame[13] * 256 + 3;
        }
        return frame.ToArray();
    }

    public void Drain()
    {
        while (received.TryTake(out _)) { }
    }

    public void Send(string hex)
    {
        var bytes = DataConvertUtil.HexStrTobyte(hex);
        writer.Write(bytes, 0, bytes.Length);
        writer.Flush();
    }

    /// <summary>
    /// An RDTP frame: header, length, code and kind, the rest, CRC low byte first and FF.
    /// </summary>
    public static string Rdtp(int code, int kind, string restHex)
    {
        string body = "524454500100000000000000" + DataConvertUtil.IntToLEStr(restHex.Length / 2 + 2, 2) + code.ToString("X2") + kind.ToString("X2") + restHex;
        return body + CRCUtil.CalculateCRC16(body, (short)(body.Length / 2), 2) + "FF";
    }

    /// <summary>
    /// A BDTP frame from the device to the PC: one package, command and TLV payload, CRC high byte
    /// first, FF, padded with FF to 128 bytes.
    /// </summary>
    public static string Bdtp(int cmd, string payloadHex, string sourceHex = "00D7")
    {
        string body = "424454500001" + (payloadHex.Length / 2 + 7).ToString("X4") + "0001" + "0064" + sourceHex + cmd.ToString("X2") + payloadHex;
        return (body + CRCUtil.CalculateCRC16_BigEndian(body, (short)(body.Length / 2), 2) + "FF").PadRight(256, 'F');
    }

    public void Dispose()
    {
        try { socat.Kill(); socat.WaitForExit(2000); } catch (Exception) { }
        reader.Dispose();
        writer.Dispose();
    }
}
