/*
 * The serial K-line to the timer. The port opens at the rate at which the timer answers its
 * wake-up; Tx5BaudAddress sends the address byte at 5 baud and returns to that rate, and
 * ChangeCommunication then moves to the faster rate of the block exchanges. The line echoes every
 * byte the PC sends, so each reply starts with the echo of what was sent.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace testcynotix1
{
    public class Communication : IDisposable
    {
        private const byte ADDRESS = 0x33;          // wake-up address of the timer
        private const int SYNCBAUDRATE = 10400;     // rate of the timer's answer to the address
        private const int BLOCKBAUDRATE = 19200;    // rate of the block exchanges after the sync

        private SerialPort Port;

        public Communication(string portName)
        {
            Port = new SerialPort(portName, SYNCBAUDRATE, Parity.None, 8, StopBits.One);
            Port.Open();
        }

        /// <summary>
        /// One byte is 10 bits at 200 ms each on the line, so the rate goes back only after 2 s.
        /// </summary>
        public void Tx5BaudAddress()
        {
            Port.BaudRate = 5;
            SendByte(ADDRESS);
            Thread.Sleep(2000);
            Port.BaudRate = SYNCBAUDRATE;
        }

        public void ChangeCommunication()
        {
            Port.BaudRate = BLOCKBAUDRATE;
        }

        public void SendByte(byte value)
        {
            Port.Write(new byte[] { value }, 0, 1);
        }

        public void SendBuffer(byte[] buffer, int count)
        {
            Port.Write(buffer, 0, count);
        }

        public void ClearRxBuffer()
        {
            Port.DiscardInBuffer();
        }

        /// <summary>
        /// True only when count bytes arrived within timeoutMs.
        /// </summary>
        public bool ReadXBytesFromBuffer(int count, byte[] buffer, int timeoutMs)
        {
            int received = 0;
            int start = Environment.TickCount;

            while (received < count)
            {
                int left = timeoutMs - (Environment.TickCount - start);
                if (left <= 0)
                    return false;
                Port.ReadTimeout = left;
                try
                {
                    received += Port.Read(buffer, received, count - received);
                }
                catch (TimeoutException)
                {
                    return false;
                }
            }
            return true;
        }

        public void Dispose()
        {
            Port.Close();
        }
    }
}
