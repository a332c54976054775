/*
 * Sends a firmware file to a device over a serial port and moves one step forward per reply that
 * the port's DataReceived event delivers. uploadFile loads the file and sends a length header.
 * SerialPortDataReceived checks each reply's complement byte and, on ACK or CRC_OK, calls
 * transferFirmware for the next 16-byte block. blockOffset and the shared frame buffer carry the
 * state between those calls. Once the file end is passed, a reboot command goes out and the port's
 * device is dropped from the USBConnector.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Controls;
using System.IO;
using System.Windows;
using DalteNo.Other;
using GalaSoft.MvvmLight.Ioc;
using MessageBox = DalteNo.Other.MessageBox;

namespace DalteNo.Model.Hardware
{
    class USBCommunicatorSoftwareUpdate
    {     
        private string fileName;

        /// <summary>
        /// Each code goes on the wire followed by its complement, the code XOR 255, so 0x10 is sent
        /// as 0x10, 0xEF.
        /// </summary>
        const byte

        USB_TRANSFER_SHAKE = 0x90,
        USB_CRC_ERR       = 0x22,
        USB_TRANSFER_CMD_CRC_ERR = 0x14,
        USB_TRANSFER_FIRMWARE = 0x10,
        USB_TRANSFER_ACK  = 0x91,
        USB_TRANSFER_NACK = 0x92,
        USB_TRANSFER_REBOOT = 0x82,
	    USB_TRANSFER_NEXT = 0x12,
        USB_FLASH_ERR = 0x7E,
        USB_CRC_OK = 0x21;

        /// <summary>
        /// Both events are raised through Invoke directly, so each needs a handler before
        /// uploadFile runs.
        /// </summary>
        public event Action<string> Progress;
        public event Action<int> procent;

        /// <summary>
        /// Replaced by File.ReadAllBytes in uploadFile, so this starting size does not limit the
        /// file length.
        /// </summary>
        byte[] firmwareStore = new byte[256000];

        byte[] frame = new byte[30];
        /// <summary>
        /// Stays 0 until the first block goes out; the ACK branch uses that to tell the header
        /// reply from the completion reply.
        /// </summary>
        int blockOffset;

        private CustomSerialPort serialPort;

        public USBCommunicatorSoftwareUpdate(CustomSerialPort serialPort)
        {
            this.serialPort = serialPort;
            this.serialPort._serialPort.DataReceived += SerialPortDataReceived;
        }

        public int getHardwareID()
        {
            return serialPort.getHardwareID();
        }

        public void uploadFile(string filename)
        {
            this.fileName = filename;
            firmwareStore = File.ReadAllBytes(filename);
            requestFirmwareUpdate();
        }

        void requestFirmwareUpdate()
        {
            blockOffset = 0;
            int firmwareLength = firmwareStore.Length;
            

            frame[0] = USB_TRANSFER_FIRMWARE;
            frame[1] = (byte)(USB_TRANSFER_FIRMWARE ^ 255);
            // The length goes out little-endian, followed by the XOR of its four bytes: 70000
            // (0x00011170) gives 0x70, 0x11, 0x01, 0x00 and check byte 0x60.
            frame[2] = Convert.ToByte((firmwareLength) % 256);
            frame[3] = Convert.ToByte((firmwareLength >> 8) % 256);
            frame[4] = Convert.ToByte((firmwareLength >> 16) % 256);
            frame[5] = Convert.ToByte((firmwareLength >> 24) % 256);
            frame[6] = Convert.ToByte(frame[2] ^ frame[3] ^ frame[4] ^ frame[5]);
            

            serialPort.SendData(frame, 0, 7);
        }

        private void transferFirmware()
        {
            // Reached on the CRC_OK after the last block, or on the first ACK for an empty file.
            // After blocks were sent, blockOffset is left past the end, so a later ACK goes to
            // allOk.
            if (blockOffset >= firmwareStore.Length)
            {
                Progress.Invoke("upload");
                // The comparison is case-sensitive, so only names ending exactly in .V3Rx, .V3Tx
                // or .OSD are kept; a failed delete is ignored.
                if (Path.GetExtension(fileName) != ".V3Rx" && Path.GetExtension(fileName) != ".V3Tx" && Path.GetExtension(fileName) != ".OSD")
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch { }
                }
                Progress.Invoke("cleanup");
                frame[0] = USB_TRANSFER_REBOOT;
                frame[1] = (byte)(USB_TRANSFER_REBOOT ^ 255);
                
                serialPort.SendData(frame, 0, 2);

                bufferClear();
                Progress.Invoke("reboot");

                // Remove device associated with this serial port
                USBConnector connector = SimpleIoc.Default.GetInstance<USBConnector>();
                connector.removeAfterFirmwareUpdate(serialPort.getPortName());
                return;
            }

            // The share already sent: offset 320 of a 1000-byte file gives 32.
            procent.Invoke(Convert.ToInt32((((double)blockOffset / firmwareStore.Length)) * 100));

            frame[0] = USB_TRANSFER_NEXT;
            frame[1] = (byte)(USB_TRANSFER_NEXT ^ 255);
            // The block checksum starts at 255 and XORs in all 16 data bytes. The frame is code,
            // complement, 16 data bytes and checksum, 19 bytes in all. The last block of a file
            // whose length is no multiple of 16 is filled up with 0xFF, as erased flash reads.
            frame[18] = 255;
            for (int i = 2; i < 18; i++)
            {
                // Past the file end the byte is 0xFF; for a 1000-byte file, the block at offset
                // 992 carries 8 file bytes and 8 padding bytes.
                frame[i] = blockOffset + (i - 2) < firmwareStore.Length ? firmwareStore[blockOffset + (i - 2)] : (byte)0xFF;
                frame[18] = Convert.ToByte(frame[18] ^ frame[i]);
            }
            // The offset advances before the reply, so the next CRC_OK sends the following block
            // and a CRC_ERR steps back to send this one again.
            blockOffset += 16;
            
            serialPort.SendData(frame, 0, 19);
            
            bufferClear();
        }

        private void bufferClear()
        {
            for (int i = 0; i < 30; i++)
            {
                frame[i] = 0;
            }
        }

        private void allOk()
        {
            // The dialog is built on the UI thread; 100 is reported only after it closes.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                new MessageBox("Successfull update.").ShowDialog();
                procent.Invoke(100);
            }));
        }

        /// <summary>
        /// Runs on the serial port's event thread, so dialogs go through the dispatcher, while
        /// transferFirmware and the Progress and procent events run on this thread.
        /// </summary>
        private void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {

                Queue<int> receivedData = new Queue<int>();
                 // Drains everything currently buffered and waits for the complement of a lone code
                 // byte, so one event carries a whole reply.
                 while (serialPort._serialPort.BytesToRead > 0 || receivedData.Count == 1) 
                 {
                    // ReadByte blocks until a byte arrives or the port's read timeout expires, so
                    // a lone code byte holds the handler until its complement comes in.
                    receivedData.Enqueue((byte)serialPort._serialPort.ReadByte());
                }

                int[] data = receivedData.ToArray();

                if (data.Length != 0)
                {
                    // On a mismatch nothing is sent, so the transfer waits for the next reply from
                    // the device.
                    if (data[1] != (data[0] ^ 255))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("An error in CRC was detected, please restart the update").ShowDialog(); }));
                        return;
                    }

                    if (data[0] == USB_TRANSFER_SHAKE) {

                    }
                    else if (data[0] == USB_TRANSFER_ACK)
                    {
                        // An ACK while blockOffset is 0 answers the length header and starts the
                        // first block. After blocks have gone out, an ACK reports completion.
                        if (blockOffset != 0)
                        {
                            allOk();
                        }
                        else
                        {
                            transferFirmware();
                        }
                    }
                    else if (data[0] == USB_TRANSFER_NACK)
                    {
                        // NACK, CMD_CRC_ERR and FLASH_ERR only show a dialog; nothing is resent
                        // for them.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("Receiver refused update").ShowDialog(); }));
                    }
                    else if (data[0] == USB_CRC_OK)
                    {
                        transferFirmware();
                    }
                    else if (data[0] == USB_CRC_ERR)
                    {
                        // The device refused the previous block: it is sent again.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("Crc error, resending").ShowDialog(); }));
                        // The dialog is posted without waiting, so the block is resent at once.
                        blockOffset -= 16;
                        transferFirmware();
                    }
                    else if (data[0] == USB_TRANSFER_CMD_CRC_ERR)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("Crc error, resending2").ShowDialog(); }));
                    }
                    else if (data[0] == USB_FLASH_ERR)  
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("Error writing firmware").ShowDialog(); }));
                    }
                    else
                    {
                        // Any other code whose complement checks out is reported as a
                        // communication error.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => { new MessageBox("Communication error...").ShowDialog(); }));
                    }
                }
           
        }

        /// <summary>
        /// Sends $SEID plus the character twice, then $REBO. The three sends are queued at one
        /// dispatcher priority, which runs them in queue order, so the reboot goes last.
        /// </summary>
        public void setHardwareId(char value)
        {
            string messageToSend = "$SEID" + value;
            Console.WriteLine(messageToSend);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                serialPort.SendData( messageToSend);
            }));

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                serialPort.SendData(messageToSend);
            }));

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                serialPort.SendData("$REBO");
            }));
        }

        public void Cleanup()
        {
        }
    }
}
