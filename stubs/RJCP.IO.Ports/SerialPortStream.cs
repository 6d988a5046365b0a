// Stands in for RJCP.IO.Ports (the SerialPortStream library), handing on to System.IO.Ports.
// Only the members that WorkOrder.Utils' SerialOperationStreamUtil calls.
using System;
using System.Text;

namespace RJCP.IO.Ports
{
    public enum StopBits { One, One5, Two }
    public enum Parity { None, Odd, Even, Mark, Space }
    public enum Handshake { None, XOn, Rts, RtsXOn }

    /// <summary>
    /// RJCP's event arguments carry its own SerialData, SerialError and SerialPinChange enums. The
    /// three classes here carry the System.IO.Ports enums instead.
    /// </summary>
    public class SerialDataReceivedEventArgs : EventArgs
    {
        public System.IO.Ports.SerialData EventType { get; }
        public SerialDataReceivedEventArgs(System.IO.Ports.SerialData eventType) { EventType = eventType; }
    }

    public class SerialErrorReceivedEventArgs : EventArgs
    {
        public System.IO.Ports.SerialError EventType { get; }
        public SerialErrorReceivedEventArgs(System.IO.Ports.SerialError eventType) { EventType = eventType; }
    }

    public class SerialPinChangedEventArgs : EventArgs
    {
        public System.IO.Ports.SerialPinChange EventType { get; }
        public SerialPinChangedEventArgs(System.IO.Ports.SerialPinChange eventType) { EventType = eventType; }
    }

    /// <summary>
    /// RJCP's SerialPortStream derives from Stream, but this one only implements IDisposable. So
    /// beyond the Read, Write and Dispose shown here it has none of Stream's members, and each call
    /// goes straight to a System.IO.Ports.SerialPort.
    /// </summary>
    public class SerialPortStream : IDisposable
    {
        private readonly System.IO.Ports.SerialPort port = new System.IO.Ports.SerialPort();

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;
        public event EventHandler<SerialErrorReceivedEventArgs> ErrorReceived;
        public event EventHandler<SerialPinChangedEventArgs> PinChanged;

        public SerialPortStream()
        {
            port.DataReceived += (s, e) => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs(e.EventType));
            port.ErrorReceived += (s, e) => ErrorReceived?.Invoke(this, new SerialErrorReceivedEventArgs(e.EventType));
            port.PinChanged += (s, e) => PinChanged?.Invoke(this, new SerialPinChangedEventArgs(e.EventType));
        }

        /// <summary>
        /// The system's serial ports, plus the port named by the WORKORDER_C3_PORT setting: a
        /// pseudo-terminal, which port enumeration does not list.
        /// </summary>
        public string[] GetPortNames()
        {
            var names = System.IO.Ports.SerialPort.GetPortNames();
            var configured = Environment.GetEnvironmentVariable("WORKORDER_C3_PORT");
            return string.IsNullOrEmpty(configured) || Array.IndexOf(names, configured) >= 0 ? names : [.. names, configured];
        }

        public bool IsOpen => port.IsOpen;
        public string PortName { get => port.PortName; set => port.PortName = value; }
        public int BaudRate { get => port.BaudRate; set => port.BaudRate = value; }
        public int DataBits { get => port.DataBits; set => port.DataBits = value; }
        public int ReadTimeout { get => port.ReadTimeout; set => port.ReadTimeout = value; }
        public int ReadBufferSize { get => port.ReadBufferSize; set => port.ReadBufferSize = value; }
        public Encoding Encoding { get => port.Encoding; set => port.Encoding = value; }
        /// <summary>
        /// A pseudo-terminal has no modem lines; setting RTS on one is ignored.
        /// </summary>
        public bool RtsEnable
        {
            get => port.RtsEnable;
            set { try { port.RtsEnable = value; } catch (System.IO.IOException) { } }
        }

        public StopBits StopBits
        {
            get => port.StopBits switch { System.IO.Ports.StopBits.OnePointFive => StopBits.One5, System.IO.Ports.StopBits.Two => StopBits.Two, _ => StopBits.One };
            set => port.StopBits = value switch { StopBits.One5 => System.IO.Ports.StopBits.OnePointFive, StopBits.Two => System.IO.Ports.StopBits.Two, _ => System.IO.Ports.StopBits.One };
        }

        public Parity Parity
        {
            get => (Parity)(int)port.Parity;
            set => port.Parity = (System.IO.Ports.Parity)(int)value;
        }

        public Handshake Handshake
        {
            get => port.Handshake switch { System.IO.Ports.Handshake.XOnXOff => Handshake.XOn, System.IO.Ports.Handshake.RequestToSend => Handshake.Rts, System.IO.Ports.Handshake.RequestToSendXOnXOff => Handshake.RtsXOn, _ => Handshake.None };
            set => port.Handshake = value switch { Handshake.XOn => System.IO.Ports.Handshake.XOnXOff, Handshake.Rts => System.IO.Ports.Handshake.RequestToSend, Handshake.RtsXOn => System.IO.Ports.Handshake.RequestToSendXOnXOff, _ => System.IO.Ports.Handshake.None };
        }

        public void Open() => port.Open();
        public void Close() => port.Close();
        public int Read(byte[] buffer, int offset, int count) => port.Read(buffer, offset, count);
        public void Write(byte[] buffer, int offset, int count) => port.Write(buffer, offset, count);
        public void Dispose() => port.Dispose();
    }
}
