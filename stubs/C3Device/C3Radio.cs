// Stands in for the C3 radio device, which can't be had here. It speaks the device's serial
// protocol (RDTP settings frames, BDTP task frames; shared/notes/c3.md §6) on one end of a
// pseudo-terminal pair, keeps in memory what is written to it and answers as a radio does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace C3Device;

/// <summary>A task the PC published to the radio, and what became of it.</summary>
public class DeviceTask
{
    public uint Serial;
    public int Operation;
    public string Target = "";
    public DateTime Start, End;
    public string Description = "";
    public string Status = "";
    public bool ReportAcked;
}

public class C3Radio : IDisposable
{
    /// <summary>Device and group lists: count, 100-byte index table, 100 records of 16 bytes.</summary>
    public const int ListSize = 101 + 100 * 16;

    /// <summary>The password a handshake must carry; empty means eight zero bytes.</summary>
    public string Password { get; set; } = "";
    /// <summary>A silent radio answers nothing, as one switched off.</summary>
    public bool Silent { get; set; }
    public byte[] Basic { get; private set; }
    public byte[] Fixed { get; private set; } = new byte[64];
    public byte[] Devices { get; private set; } = EmptyList();
    public byte[] Groups { get; private set; } = EmptyList();
    public DateTime? ClockSet { get; private set; }
    public Dictionary<uint, DeviceTask> Tasks { get; } = new();
    /// <summary>The task whose report the PC acknowledged last.</summary>
    public uint LastAckedReport { get; private set; }
    public Action<string> Log { get; set; } = Console.WriteLine;

    private DateTime clockSetAt;
    private FileStream input, output;
    private volatile bool stopped;
    private readonly object writeLock = new();
    private readonly Dictionary<int, SortedDictionary<int, byte[]>> pending = new();
    private readonly List<byte> taskPending = new();
    private int reportNo;

    public C3Radio(int pttId = 100, int group = 1, string name = "C3-0100", byte saleTerr = 0)
    {
        Basic = Enumerable.Repeat((byte)0xFF, 62).ToArray();
        Basic[0] = 1;
        Basic[1] = 1;
        Basic[2] = (byte)(pttId >> 8);
        Basic[3] = (byte)pttId;
        Basic[5] = (byte)group;
        Basic[10] = (byte)group;
        Basic[11] = 0;
        Encoding.ASCII.GetBytes(name).Take(14).ToArray().CopyTo(Basic, 12);
        Encoding.ASCII.GetBytes("C3").CopyTo(Fixed, 0);
        Fixed[59] = saleTerr;
    }

    private static byte[] EmptyList()
    {
        var list = new byte[ListSize];
        for (int i = 1; i <= 100; i++) list[i] = 0xFF;
        return list;
    }

    /// <summary>The radio's clock: the time last set by the PC, running on since.</summary>
    public DateTime? Clock => ClockSet + (DateTime.Now - clockSetAt);

    public int PttId => Basic[2] * 256 + Basic[3];

    /// <summary>Opens the pseudo-terminal and answers frames on background threads.</summary>
    public void Start(string path)
    {
        input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
        output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
        var chunks = new BlockingCollection<byte[]>();
        new Thread(() =>
        {
            var b = new byte[4096];
            try
            {
                int n;
                while (!stopped && (n = input.Read(b, 0, b.Length)) > 0) chunks.Add(b[..n]);
            }
            catch (Exception) { }
            chunks.CompleteAdding();
        }) { IsBackground = true }.Start();
        new Thread(() => Receive(chunks)) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        stopped = true;
        try { output?.Dispose(); } catch (Exception) { }
        try { input?.Dispose(); } catch (Exception) { }
    }

    private void Receive(BlockingCollection<byte[]> chunks)
    {
        var buf = new List<byte>();
        while (!stopped)
        {
            bool got = chunks.TryTake(out var chunk, buf.Count > 0 ? 80 : 500);
            if (got) buf.AddRange(chunk);
            else if (chunks.IsCompleted) return;
            byte[] frame;
            // A frame ends at its length, at the next frame's start, or when the line goes idle.
            while ((frame = NextFrame(buf, !got)) != null)
            {
                if (Silent) continue;
                try { Handle(frame); }
                catch (Exception ex) { Log("error on " + Hex(frame) + ": " + ex.Message); }
            }
        }
    }

    private static int FindMagic(List<byte> buf, int from)
    {
        for (int i = from; i + 3 < buf.Count; i++)
            if ((buf[i] == 'R' || buf[i] == 'B') && buf[i + 1] == 'D' && buf[i + 2] == 'T' && buf[i + 3] == 'P') return i;
        return -1;
    }

    private static byte[] NextFrame(List<byte> buf, bool idle)
    {
        int start = FindMagic(buf, 0);
        if (start < 0)
        {
            if (buf.Count > 3) buf.RemoveRange(0, buf.Count - 3);
            if (idle) buf.Clear();
            return null;
        }
        buf.RemoveRange(0, start);
        if (buf.Count < 14)
        {
            if (idle) buf.Clear();
            return null;
        }
        int need = buf[0] == 'R' ? 17 + buf[12] + buf[13] * 256 : Math.Max(128, buf[6] * 256 + buf[7] + 11);
        int next = FindMagic(buf, 4);
        if (next > 0 && next < need) need = next;
        else if (buf.Count < need)
        {
            if (!idle) return null;
            need = buf.Count;
        }
        var frame = buf.Take(need).ToArray();
        buf.RemoveRange(0, need);
        return frame;
    }

    /// <summary>CRC-16/ARC: reflected polynomial 0x8005, initial value 0, no final xor.</summary>
    public static int Crc(byte[] data, int count)
    {
        int crc = 0;
        for (int i = 0; i < count; i++)
        {
            crc ^= data[i];
            for (int b = 0; b < 8; b++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
        }
        return crc;
    }

    public static string Hex(byte[] data) => Convert.ToHexString(data);

    private void Send(byte[] frame)
    {
        // One write per frame.
        lock (writeLock)
        {
            output.Write(frame, 0, frame.Length);
            output.Flush();
        }
    }

    /// <summary>RDTP frame: magic, fixed header, body length (LE), body, CRC (LE), FF.</summary>
    private void SendRdtp(params byte[] body)
    {
        var f = new List<byte>(Encoding.ASCII.GetBytes("RDTP")) { 1, 0, 0, 0, 0, 0, 0, 0, (byte)body.Length, (byte)(body.Length >> 8) };
        f.AddRange(body);
        int crc = Crc(f.ToArray(), f.Count);
        f.Add((byte)crc);
        f.Add((byte)(crc >> 8));
        f.Add(0xFF);
        Send(f.ToArray());
    }

    /// <summary>BDTP frame to the PC (0100): header, TLV payload, CRC (BE), FF, padded to 128.</summary>
    private void SendBdtp(byte cmd, byte[] payload)
    {
        int len = payload.Length + 7;
        var f = new List<byte>(Encoding.ASCII.GetBytes("BDTP")) { 0, 1, (byte)(len >> 8), (byte)len, 0, 1, 0x00, 0x64, (byte)(PttId >> 8), (byte)PttId, cmd };
        f.AddRange(payload);
        int crc = Crc(f.ToArray(), f.Count);
        f.Add((byte)(crc >> 8));
        f.Add((byte)crc);
        f.Add(0xFF);
        while (f.Count < 128) f.Add(0xFF);
        Send(f.ToArray());
    }

    private void Handle(byte[] f)
    {
        if (f[0] == 'B')
        {
            HandleTask(f);
            return;
        }
        if (f.Length < 17 || f[^1] != 0xFF || Crc(f, f.Length - 3) != (f[^3] | f[^2] << 8))
        {
            Log("ignored, bad checksum: " + Hex(f));
            return;
        }
        int code = f[14], kind = f[15];
        if (code == 0x00 && kind == 0x00) Handshake(f);
        else if (code == 0x70) SendRdtp(0x70, 0x01, 0, 0, 1, 0, 0, 0);
        else if (code == 0x64) SetClock(f);
        else if (code == 0x6D) EndSession(f);
        else if (kind == 0x02 && f.Length >= 25) Read(code, f[20] | f[21] << 8);
        else if (kind == 0x00 && f.Length >= 23) Write(code, f);
    }

    private void Handshake(byte[] f)
    {
        string type = f.Length >= 52 ? Encoding.ASCII.GetString(f, 20, 32).TrimEnd('\0') : "";
        string access = f.Length > 52 && f[52] == 1 ? "write" : "read";
        string pwd = f.Length >= 64 ? Encoding.ASCII.GetString(f, 53, 8).TrimEnd('\0') : "";
        bool ok = type == "C3" && pwd == Password;
        Log($"handshake ({access}): " + (ok ? "accepted" : "refused, wrong password"));
        SendRdtp(0x00, 0x01, 0, 0, 1, 0, (byte)(ok ? 0 : 1), 0);
    }

    private byte[] Image(int code) => code switch
    {
        0x2C => Basic,
        0x03 => Fixed,
        0x1F => Devices,
        0x2D => Groups,
        _ => null
    };

    /// <summary>Answers one package of at most 1024 bytes: code, 03, index and total (LE), data.</summary>
    private void Read(int code, int index)
    {
        var data = Image(code);
        if (data == null) return;
        int total = (data.Length + 1023) / 1024;
        if (index >= total) return;
        var body = new List<byte> { (byte)code, 0x03, (byte)index, (byte)(index >> 8), (byte)total, (byte)(total >> 8) };
        body.AddRange(data.Skip(index * 1024).Take(1024));
        Log($"read 0x{code:X2} package {index + 1}/{total}");
        SendRdtp(body.ToArray());
    }

    /// <summary>Takes one package of a write (code, 00, index, total, data), keeps the whole once
    /// the last has come, and acks each with code, 01, index, total.</summary>
    private void Write(int code, byte[] f)
    {
        int size = code switch { 0x2C => 62, 0x1F or 0x2D => ListSize, _ => 0 };
        if (size == 0) return;
        int index = f[16] | f[17] << 8, total = f[18] | f[19] << 8;
        if (index == 0 || !pending.ContainsKey(code)) pending[code] = new SortedDictionary<int, byte[]>();
        pending[code][index] = f[20..^3];
        if (index + 1 >= total)
        {
            var data = new byte[size];
            if (code != 0x2C) EmptyList().CopyTo(data, 0);
            var written = pending[code].Values.SelectMany(x => x).Take(size).ToArray();
            written.CopyTo(data, 0);
            pending.Remove(code);
            if (code == 0x2C) Basic = data;
            else if (code == 0x1F) Devices = data;
            else Groups = data;
            Log($"written 0x{code:X2}: {written.Length} bytes");
        }
        SendRdtp((byte)code, 0x01, f[16], f[17], f[18], f[19]);
    }

    private void SetClock(byte[] f)
    {
        // The time is the 7 bytes before the CRC: year (LE), month, day, hour, minute, second.
        var t = f[^10..^3];
        try
        {
            ClockSet = new DateTime(t[0] | t[1] << 8, t[2], t[3], t[4], t[5], t[6]);
            clockSetAt = DateTime.Now;
            Log("clock set to " + ClockSet);
            SendRdtp(0x64, 0x01, 0, 0, 0, 0);
        }
        catch (ArgumentException)
        {
            Log("ignored, not a time: " + Hex(t));
        }
    }

    private void EndSession(byte[] f)
    {
        bool ok = f.Length > 20 && f[20] == 1;
        Log("session ended: " + (ok ? "success" : "fail"));
        // After a session the radio takes its settings and announces itself with a heartbeat.
        if (ok) SendRdtp(0x70, 0x01, 0, 0, 1, 0, 0, 0);
    }

    private static Dictionary<int, byte[]> Tlvs(byte[] data)
    {
        var tlv = new Dictionary<int, byte[]>();
        for (int i = 0; i + 1 < data.Length && data[i] != 0xFF;)
        {
            int len = data[i + 1];
            if (i + 2 + len > data.Length) break;
            tlv[data[i]] = data[(i + 2)..(i + 2 + len)];
            i += 2 + len;
        }
        return tlv;
    }

    private static ulong Number(Dictionary<int, byte[]> tlv, int tag) =>
        tlv.TryGetValue(tag, out var v) ? v.Aggregate(0UL, (n, b) => n << 8 | b) : 0;

    private static byte[] Tlv(int tag, params byte[] value) => new[] { (byte)tag, (byte)value.Length }.Concat(value).ToArray();

    private static byte[] Be4(uint n) => new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n };

    private void HandleTask(byte[] f)
    {
        int len = f[6] << 8 | f[7];
        if (len < 7 || f.Length < len + 11 || Crc(f, len + 8) != (f[len + 8] << 8 | f[len + 9]))
        {
            Log("ignored, bad checksum: " + Hex(f));
            return;
        }
        int package = f[8], total = f[9], cmd = f[14];
        var payload = f[15..(len + 8)];
        if (cmd == 0x06)
        {
            if (package == 0) taskPending.Clear();
            taskPending.AddRange(payload);
            var tlv = Tlvs(taskPending.ToArray());
            byte status = 0x00;
            if (package + 1 >= total) status = StoreTask(tlv, f[10] == 0xFF ? $"group {f[11]:D2}" : (f[10] * 256 + f[11]).ToString("D4"));
            var op = tlv.TryGetValue(0, out var o) ? o : new byte[] { 0 };
            SendBdtp(0xF6, Tlv(0, op).Concat(Tlv(1, Be4((uint)Number(tlv, 1)))).Concat(Tlv(2, status)).ToArray());
        }
        else if (cmd == 0xF6)
        {
            uint serial = (uint)Number(Tlvs(payload), 1);
            if (Tasks.TryGetValue(serial, out var task)) task.ReportAcked = true;
            LastAckedReport = serial;
            Log($"report on task {serial} acknowledged by the PC");
        }
    }

    /// <summary>Action 0 publishes a task, 1 cancels one the radio holds; FE answers a failure.</summary>
    private byte StoreTask(Dictionary<int, byte[]> tlv, string target)
    {
        uint serial = (uint)Number(tlv, 1);
        int action = (int)Number(tlv, 2);
        if (action == 0)
        {
            Tasks[serial] = new DeviceTask
            {
                Serial = serial,
                Operation = (int)Number(tlv, 0),
                Target = target,
                End = DateTimeOffset.FromUnixTimeSeconds((long)Number(tlv, 0x33)).LocalDateTime,
                Start = DateTimeOffset.FromUnixTimeSeconds((long)Number(tlv, 0x34)).LocalDateTime,
                Description = tlv.TryGetValue(0x15, out var d) ? Encoding.UTF8.GetString(d) : "",
                Status = "published"
            };
            Log($"task {serial} published to {target}");
            return 0x00;
        }
        if (action == 1 && Tasks.TryGetValue(serial, out var task))
        {
            task.Status = "closed";
            Log($"task {serial} closed");
            return 0x00;
        }
        Log($"task {serial}: action {action} refused");
        return 0xFE;
    }

    /// <summary>Reports a task's progress to the PC, as the radio does on its own (status 1-4).</summary>
    public void SendReport(uint serial, byte status)
    {
        reportNo++;
        if (Tasks.TryGetValue(serial, out var task))
        {
            task.Status = "reported " + status;
            task.ReportAcked = false;
        }
        SendBdtp(0x06, Tlv(0, (byte)reportNo).Concat(Tlv(1, Be4(serial))).Concat(Tlv(2, status)).ToArray());
        Log($"report sent: task {serial}, status {status}");
    }

    private static IEnumerable<(string Name, int Id)> Records(byte[] list, bool group)
    {
        foreach (var i in list.Skip(1).Take(100).Where(i => i < 100).Distinct())
        {
            int pos = 101 + i * 16;
            string name = Encoding.UTF8.GetString(list, pos, 14).Split('\0')[0];
            yield return (name, group ? list[pos + 15] : list[pos + 14] * 256 + list[pos + 15]);
        }
    }

    /// <summary>What the radio holds, for its console.</summary>
    public string Describe()
    {
        var s = new StringBuilder();
        string name = Encoding.ASCII.GetString(Basic[12..26].TakeWhile(b => b != 0 && b != 0xFF).ToArray());
        s.AppendLine($"basic: PTT id {PttId:D4}, group {Basic[5]:D2}, permission {Basic[1]}, name '{name}'");
        s.AppendLine($"fixed: sale territory {Fixed[59]}; password '{Password}'; clock {Clock?.ToString() ?? "not set"}");
        s.AppendLine("devices: " + string.Join(", ", Records(Devices, false).Select(r => $"{r.Name} {r.Id:D4}")));
        s.AppendLine("groups: " + string.Join(", ", Records(Groups, true).Select(r => $"{r.Name} {r.Id:D2}")));
        foreach (var t in Tasks.Values)
            s.AppendLine($"task {t.Serial} to {t.Target}, op {t.Operation}, {t.Start:g}-{t.End:g}, '{t.Description}': {t.Status}" + (t.ReportAcked ? ", acked" : ""));
        return s.ToString();
    }
}
