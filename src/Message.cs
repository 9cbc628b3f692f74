/*
 * Builds command frames for the device, sends them over the serial link, and parses reply frames
 * one byte at a time. Each outgoing command goes through creat, which adds a 0xCC 0xDD header, a
 * length byte, the command type and a checksum. Incoming bytes are fed to recv, whose parsing
 * state is kept in fields between calls, so a frame split across reads still assembles. A complete
 * frame whose checksum matches goes to recv_receive_protocol, which acts on its type byte: it
 * reports the version through the UI callback or logs a write acknowledgement.
 */
using System;
using System.Collections.Generic;


namespace ATouchWindows
{
    class Message
    {
        private Serial serial;
        private Form1.UpdateUI updateUI;
        private Log log;


        /// <summary>
        /// Parser state: 0 waits for 0xAA, 1 waits for 0xBB, 2 waits for the length byte, and from
        /// 3 on the state minus 3 is the next payload index.
        /// </summary>
        private int receive_recv_flag = 0;//同步0xAABB
        private byte[] data_recv_buffer = new byte[512];
        private int data_recv_len = 0;
        /// <summary>
        /// Sum of the length byte and the payload bytes; its low byte must equal the trailing
        /// checksum.
        /// </summary>
        private int check_recv = 0;

        public Message(Serial serial, Form1.UpdateUI updateUI, Log log)
        {
            this.serial = serial;
            this.updateUI = updateUI;
            this.log = log;
        }

        //构建要发送的消息
        public byte[] creat(byte cmd, byte[] msg)
        {
            int length = 0;
            byte[] datas = new byte[msg.Length + 5];//协议头2字节 协议长度 协议类型 变长的数据 校验

            //预置协议头
            datas[0] = 0xCC;
            datas[1] = 0xDD;

            // The mask wraps the value, so a payload longer than 254 bytes gives a wrong length.
            // An 8-byte keyboard payload gives 9.
            datas[2] = (byte)((msg.Length + 1 ) & 0xFF);  //长度 = 数据 + 协议类型(1)
            datas[3] = cmd;  //协议类型

            msg.CopyTo(datas, 4);//协议数据

            // The checksum leaves out the header and covers the length, type and data bytes.
            length = (datas[2] + datas[3]);
            foreach (byte s in msg)
            {
                length += s;
            }
            // For reboot (type 0, data 01 01) the sum is 3+0+1+1=5, giving CC DD 03 00 01 01 05.
            datas[4 + msg.Length] = (byte)(length & 0xFF);  //校验

            return datas;
        }


        //发送获取ATouch的版本数据
        public void send_get_version()
        {
            byte[] buff = creat(255, new byte[0] { });
            serial.send(buff);
            Console.WriteLine(Easy.ToHexStrFromByte(buff));
        }

        //发送要添加的键盘
        public void send_add_keyboard(HIDDEV dev)
        {

            // VID and PID go high byte first; each index and size field keeps only its low byte.
            byte[] bys = new byte[8] { (byte)((dev.vid >> 8) & 0xFF),
                                    (byte)((dev.vid) & 0xFF),
                                    (byte)((dev.pid >> 8) & 0xFF),
                                    (byte)((dev.pid) & 0xFF),
                                    (byte)(dev.keyboard_key1_index & 0xFF),
                                    (byte)(dev.keyboard_key2_index & 0xFF),
                                    (byte)(dev.keyboard_key1_size & 0xFF),
                                    (byte)(dev.keyboard_key2_size & 0xFF)
            };
            byte[] buff = creat(1, bys);
            serial.send(buff);
            log.WriteLine("Write 【Keyboard】" + Easy.ToHexStrFromByte(buff));
        }


        //发送要添加的鼠标
        public void send_add_mouse(HIDDEV dev)
        {

            byte[] bys = new byte[12] { (byte)((dev.vid >> 8) & 0xFF),
				            (byte)((dev.vid) & 0xFF),
				            (byte)((dev.pid >> 8) & 0xFF),
                            (byte)((dev.pid) & 0xFF),
				            (byte)(dev.mouse_key_index & 0xFF),
				            (byte)(dev.mouse_x_index & 0xFF),
				            (byte)(dev.mouse_y_index & 0xFF),
				            (byte)(dev.mouse_wheel_index & 0xFF),
				            (byte)(dev.mouse_key_size & 0xFF),
				            (byte)(dev.mouse_x_size & 0xFF),
				            (byte)(dev.mouse_y_size & 0xFF),
				            (byte)(dev.mouse_wheel_size & 0xFF)
            };
            byte[] buff = creat(2, bys);
            serial.send(buff);
            log.WriteLine("Write 【Mouse】" + Easy.ToHexStrFromByte(buff));
        }

        //发送ATouch重启命令
        public void send_reboot()
        {
            byte[] bys = new byte[2] { 0x01, 0x01 };

            byte[] buff = creat(0, bys);
            // The frame is built either way, but it is sent only while the port is open; otherwise
            // a not-connected message is logged.
            if (serial.isOpen)
            {
                serial.send(buff);
                log.WriteLine("Reboot Atouch... " + Easy.ToHexStrFromByte(buff));
            }
            else
                log.WriteLine("串口未连接");

        }



        public void recv_receive_protocol(byte[] msg, int len)
        {
            //第一个字节为协议类型
            switch(msg[0])
            {
                case 255:
                    // The version reply carries major, minor and patch in payload bytes 1 to 3.
                    updateUI((int)Serial.Status.CONNECT, string.Format("ATouch已连接 版本: {0}.{1}.{2}",  msg[1], msg[2], msg[3]));
                    log.WriteLine("ATouch Version: {0}.{1}.{2}", msg[1], msg[2], msg[3]);
                    break;
                case 254:
                    log.WriteLine("ATouch 写入成功！");
                    break;
                default:
                    break;
            }

        }
        //实现数据接收的状态机
        public void recv(byte[] buf)
        {
            for (int i = 0; i < buf.Length; i++)
            {
                // A first 0xAA starts a frame, with the length and checksum reset once 0xBB
                // follows.
                if (receive_recv_flag == 0 && (buf[i] == ((0xAABB >> 8) & 0xFF)))
                {
                    receive_recv_flag = 1;
                }
                else if (receive_recv_flag == 1 && (buf[i] == ((0xAABB) & 0xFF)))
                {
                    data_recv_len = 0;
                    check_recv = 0;
                    receive_recv_flag = 2;
                }
                else if (receive_recv_flag == 2)
                {
                    data_recv_len = buf[i];
                    receive_recv_flag = 3;

                    // The length byte counts toward the checksum, matching how creat computes it.
                    check_recv += buf[i];
                }
                else if (receive_recv_flag >= 3 && (receive_recv_flag < data_recv_len + 3))
                {
                    data_recv_buffer[receive_recv_flag - 3] = buf[i];
                    receive_recv_flag += 1;
                    check_recv += buf[i];
                }
                else if (receive_recv_flag == (data_recv_len + 3) && ((check_recv & 0xFF) == buf[i]))
                {
                    recv_receive_protocol(data_recv_buffer, data_recv_len);
                    receive_recv_flag = 0;
                }
                else if (buf[i] == ((0xAABB >> 8) & 0xFF))
                {
                    receive_recv_flag = 1;
                }
                else
                {
                    receive_recv_flag = 0;
                }
            }
        }

    }
}
