// Stand-in for System.IO.Ports.SerialPort: the members the program calls, wired to the simulated radio base instead of a device file.
using System.Collections.Generic;

namespace System.IO.Ports
{
    public enum Parity
    {
        None
    }

    public enum StopBits
    {
        One
    }

    /// <summary>
    /// A port that only knows the simulated base's name. Each Write is one request frame; the base's whole
    /// reply lands in the input buffer before Write returns. All members lock, since the program writes and
    /// polls from worker threads.
    /// </summary>
    public class SerialPort : IDisposable
    {
        private readonly List<byte> input = new List<byte>();
        private bool open;

        public SerialPort() : this("COM1")
        {
        }

        public SerialPort(string portName)
        {
            PortName = portName;
        }

        public string PortName { get; set; }
        public int BaudRate { get; set; } = 9600;
        public Parity Parity { get; set; } = Parity.None;
        public StopBits StopBits { get; set; } = StopBits.One;
        public int DataBits { get; set; } = 8;
        public int ReadBufferSize { get; set; } = 4096;

        public bool IsOpen
        {
            get
            {
                lock (RadioBase.Sync)
                {
                    return open;
                }
            }
        }

        public int BytesToRead
        {
            get
            {
                lock (RadioBase.Sync)
                {
                    CheckOpen();
                    return input.Count;
                }
            }
        }

        /// <summary>Only the simulated base's "COM&lt;n&gt;".</summary>
        public static string[] GetPortNames()
        {
            return new[] { RadioBase.PortName };
        }

        public void Open()
        {
            lock (RadioBase.Sync)
            {
                if (open)
                {
                    throw new InvalidOperationException("The port is already open.");
                }
                if (PortName != RadioBase.PortName)
                {
                    throw new IOException($"The port '{PortName}' does not exist.");
                }
                input.Clear();
                open = true;
            }
        }

        public void Close()
        {
            lock (RadioBase.Sync)
            {
                open = false;
                input.Clear();
            }
        }

        public void Dispose()
        {
            Close();
        }

        public void DiscardInBuffer()
        {
            lock (RadioBase.Sync)
            {
                CheckOpen();
                input.Clear();
            }
        }

        /// <summary>Writes complete at once, so there is never anything to drop.</summary>
        public void DiscardOutBuffer()
        {
            lock (RadioBase.Sync)
            {
                CheckOpen();
            }
        }

        /// <summary>Takes up to count pending bytes, without waiting; returns how many.</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            CheckRange(buffer, offset, count);
            lock (RadioBase.Sync)
            {
                CheckOpen();
                int n = Math.Min(count, input.Count);
                input.CopyTo(0, buffer, offset, n);
                input.RemoveRange(0, n);
                return n;
            }
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            CheckRange(buffer, offset, count);
            lock (RadioBase.Sync)
            {
                CheckOpen();
                byte[] frame = new byte[count];
                Array.Copy(buffer, offset, frame, 0, count);
                byte[] reply = RadioBase.Answer(frame);
                if (reply != null)
                {
                    input.AddRange(reply);
                }
            }
        }

        private void CheckOpen()
        {
            if (!open)
            {
                throw new InvalidOperationException("The port is closed.");
            }
        }

        private static void CheckRange(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
            {
                throw new ArgumentException("Offset and count exceed the buffer.");
            }
        }
    }
}
