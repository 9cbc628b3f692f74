/*
 * Finds HID mice and keyboards and works out where their buttons, axes, wheel and key bitmaps lie
 * in the input data, so the layout can be written to the ATouch device over Serial. scan_find
 * decodes each device's report descriptor with HidSharp. It uses the first Usage item to decide
 * between mouse and keyboard, then walks the Input items adding up bit offsets, and returns one
 * HIDDEV for each device that has every needed field. listen_device starts a thread that polls the
 * HID list until a new device path appears. That thread runs scan_find on the new paths only and
 * sends a single match through serial.message. stop_capture ends the polling, and scan only logs
 * the devices it finds.
 */
using System;
using System.Threading;
using HidSharp;
using System.Linq;
using System.Collections.Generic;
using HidSharp.Reports.Encodings;

namespace ATouchWindows
{
    /// <summary>
    /// Layout of one detected device. Each index and size is a bit offset and a bit width counted
    /// as scan_find walks the descriptor, and only the group that matches dev_type is filled.
    /// </summary>
    class HIDDEV
    {
        /// <summary>
        /// MOUSE and KEYBOARD tag a result; ALL is passed to scan_find as a filter that accepts
        /// both.
        /// </summary>
        public enum DEV_TYPE
        {
            NULL = 0,   
            MOUSE =1,
            KEYBOARD =2,
            ALL = 3
        }
        public DEV_TYPE dev_type;
        public int vid;
        public int pid;
        //KEYBOARD
        public uint keyboard_key1_index;
        public uint keyboard_key1_size;
        public uint keyboard_key2_index;
        public uint keyboard_key2_size;
        //MOUSE
        public uint mouse_key_index;
        public uint mouse_key_size;
        public uint mouse_x_index;
        public uint mouse_x_size;
        public uint mouse_y_index;
        public uint mouse_y_size;
        public uint mouse_wheel_index;
        public uint mouse_wheel_size;
    }
internal class USBHID
    {
        Log log;
        Serial serial;
        private static string GetArgument(IEnumerable<string> args, string option) =>
        args.SkipWhile(i => i != option).Skip(1).Take(1).FirstOrDefault();
        /// <summary>
        /// The kind of device the capture thread looks for; listen_device sets it before starting
        /// the thread.
        /// </summary>
        HIDDEV.DEV_TYPE capture_type;
        /// <summary>
        /// Shared with the capture thread: the poll loop runs while this is true, and stop_capture
        /// or a detected device clears it.
        /// </summary>
        bool isScan = true;
        public USBHID(Log log, Serial serial)
        {
            this.log = log;
            this.serial = serial;
        }
        private void listen_device_thread()
        {
            // The baseline holds the paths present when capture starts, so only devices plugged in
            // later are examined.
            List<string> deviceListBefore = new List<string>();
            List<string> deviceListAfter = new List<string>();
            List<string> path = new List<string>();
            foreach(var i in DeviceList.Local.GetHidDevices())
            {
                deviceListBefore.Add(i.DevicePath);
            }
            while (isScan)
            {
                // Changes are found by comparing path lists every 500 ms.
                Thread.Sleep(500);
                deviceListAfter.Clear();
                foreach (var i in DeviceList.Local.GetHidDevices())
                {
                    deviceListAfter.Add(i.DevicePath);
                }
                // Only a rise in the count counts as a plug-in. A current path is new when no
                // baseline path is a substring of it; for example, with 5 baseline paths and 7
                // now, the 2 unmatched paths become candidates and the loop ends.
                if (deviceListAfter.Count>deviceListBefore.Count)
                {
                    path = deviceListAfter.Where(a => !deviceListBefore.Exists(t => a.Contains(t))).ToList();
                    foreach (var i in path)
                    {
                        Console.WriteLine(i);
                    }
                    isScan = false;
                }
                else if (deviceListAfter.Count<deviceListBefore.Count)
                {
                    // After an unplug the baseline is replaced, so a device pulled out and plugged
                    // back in is seen as new.
                    deviceListBefore.Clear();
                    deviceListBefore.AddRange(deviceListAfter);
                }
            }
            // An empty list means polling was stopped before any device appeared; scan_find is
            // skipped because it treats an empty list as all devices.
            if (path.Count>0)
            {
                var scan_rslt = scan_find(path, capture_type);
                string type_name = "鼠标";
                if (capture_type == HIDDEV.DEV_TYPE.KEYBOARD)
                {
                    type_name = "键盘";
                }
                // Exactly one match is needed because one layout is written; zero or several
                // matches only produce a log line.
                if (scan_rslt.Count > 1)
                {
                    log.WriteLine("不止发现一个【{0}】接口，扫描失败！", type_name);
                }
                else if (scan_rslt.Count == 1)
                {
                    log.WriteLine("发现一个【{0}】接口,即将写入ATouch...", type_name);
                    //write to atouch
                    if (!serial.isOpen)
                    {
                        // With the port closed nothing is sent, although the layout was already
                        // logged by scan_find.
                        log.WriteLine("ATouch未连接！写入失败");
                    }
                    else if (capture_type == HIDDEV.DEV_TYPE.KEYBOARD)
                    {
                        log.WriteLine("正在将【{0}】写入ATouch...", type_name);
                        serial.message.send_add_keyboard(scan_rslt[0]);
                    }
                    else if (capture_type == HIDDEV.DEV_TYPE.MOUSE)
                    {
                        log.WriteLine("正在将【{0}】写入ATouch...", type_name);
                        serial.message.send_add_mouse(scan_rslt[0]);
                    }
                }
                else
                {
                    log.WriteLine("未发现【{0}】接口，扫描失败！", type_name);
                }
            }
            log.WriteLine("扫描程序退出");
            // Reached on every exit from the thread, including after stop_capture, and reports
            // status id 2 with empty text.
            serial.updateUI(2,"");
        }
        public void listen_device(HIDDEV.DEV_TYPE dev_type)
        {
            capture_type = dev_type;
            isScan = true;
            // Each call starts a new thread, and that thread reads capture_type and isScan from
            // these fields.
            Thread t = new Thread(listen_device_thread);
            t.Start();
        }
        public void stop_capture()
        {
            // The thread sees this at its next loop check, after the current sleep, and then exits
            // without scanning.
            isScan = false;
            
        }
        /// <summary>
        /// Returns one HIDDEV for each device that passes three tests: its path is in path (any
        /// path when path is empty), it parses as a complete mouse or keyboard, and its kind
        /// matches dev_type. Any other device is skipped silently.
        /// </summary>
        public List<HIDDEV> scan_find(List<string> path,HIDDEV.DEV_TYPE dev_type)
        {
            List<HIDDEV> rslt = new List<HIDDEV>();
            foreach (var i in DeviceList.Local.GetHidDevices())
            {
                if (path.Count>0 && !path.Contains(i.DevicePath))
                {
                    continue;
                }
                
                // The descriptor is decoded twice, once to classify the device and once to lay out
                // its fields.
                var reportDescriptor = i.GetRawReportDescriptor();
                bool isMouse = false, isKeyboard = false, isDeviceFound = false;
                byte endpoint = 0;
                string devname = "NULL";
                uint tUsagePage = 0;
                uint tUsage = 0;
                uint tReportSize = 0;
                uint tReportCount = 0;
                uint tInputFlags = 0;
                // Running bit offset into the input data. It grows by ReportCount times ReportSize
                // for each Input item and by 8 for each Report ID item; Output and Feature items
                // leave it alone.
                uint tmpReportIndex = 0;
                bool b_key1 = false;
                bool b_key2 = false;
                uint key1_index = 0, key1_size = 0;
                uint key2_index = 0, key2_size = 0;

                bool b_x = false, b_y = false, b_key = false, b_wheel = false;
                uint mx_key_index = 0, mx_key_size = 0;
                uint mx_x_index = 0, mx_x_size = 0;
                uint mx_y_index = 0, mx_y_size = 0;
                uint mx_wheel_index = 0, mx_wheel_size = 0;
                List<uint> tUsages = new List<uint>();


                foreach (var decoded in EncodedItem.DecodeItems(reportDescriptor, 0, reportDescriptor.Length))
                {
                    
                    // Only the first Usage item decides: 0x06 is the HID Generic Desktop keyboard
                    // usage and 0x02 the mouse usage, and any other first usage leaves both flags
                    // false.
                    if (decoded.ItemType == ItemType.Local
                        && decoded.TagForLocal == 0)
                    {
                        if (decoded.DataValue == 0x06)
                        {
                            isKeyboard = true;
                            break;
                        }
                        else if (decoded.DataValue == 0x02)
                        {
                            isMouse = true;
                            break;
                        }
                        break;
                    }
                }

                if (isKeyboard)
                {
                    foreach (var decoded in EncodedItem.DecodeItems(reportDescriptor, 0, reportDescriptor.Length))
                    {
                        if (decoded.ItemType == ItemType.Global
        && decoded.TagForGlobal == GlobalItemTag.ReportSize)
                        {
                            tReportSize = decoded.DataValue;
                        }
                        else if (decoded.ItemType == ItemType.Global
        && decoded.TagForGlobal == GlobalItemTag.ReportCount)
                        {
                            tReportCount = decoded.DataValue;
                        }
                        else if (decoded.ItemType == ItemType.Global
        && decoded.TagForGlobal == GlobalItemTag.UsagePage)
                        {
                            tUsagePage = decoded.DataValue;
                        }
                        else if (decoded.ItemType == ItemType.Local
        && decoded.TagForLocal == LocalItemTag.Usage)
                        {
                            tUsage = decoded.DataValue;
                        }
                        else if (decoded.ItemType == ItemType.Global
        && decoded.TagForGlobal == GlobalItemTag.ReportID)
                        {
                            // Each Report ID item is counted as a one-byte ID prefix. Offsets
                            // never restart per report, so with several report IDs a field's
                            // offset includes every earlier Input item.
                            tmpReportIndex += 8;
                            continue;
                        }
                        else if (decoded.ItemType == ItemType.Main
        && decoded.TagForMain == MainItemTag.Input)
                        {
                            tInputFlags = decoded.DataValue;
                            // tUsage still holds the 0x06 keyboard usage from the top of the
                            // collection, because Usage Minimum and Maximum items do not change
                            // it. A data, variable Input (0x02) of one-bit fields on the key page
                            // 0x07 becomes key1; ReportCount 8 at offset 8 gives index 8, size 8.
                            if (tInputFlags == 0x02 && tUsage == 0x06 && tUsagePage == 0x07 && tReportSize == 1)
                            {
                                key1_index = tmpReportIndex;
                                key1_size = tReportCount * tReportSize;
                                tmpReportIndex += tReportCount * tReportSize;
                                b_key1 = true;
                            }
                            else if (tInputFlags == 0x03 && tUsage == 0x06 && tUsagePage == 0x07 && tReportSize == 1)
                            {
                                // The same test with constant, variable flags (0x03) records a
                                // second one-bit block as key2.
                                key2_index = tmpReportIndex;
                                key2_size = tReportCount * tReportSize;
                                tmpReportIndex += tReportCount * tReportSize;
                                b_key2 = true;
                            }
                            else if (tUsagePage == 0xff00)
                            {
                                // Vendor page 0xff00 and every other Input are skipped by their
                                // full bit length so later offsets stay right.
                                tmpReportIndex += tReportCount * tReportSize;
                            }
                            else
                            {
                                tmpReportIndex += tReportCount * tReportSize;
                            }
                        }
                    }
                    // A keyboard must yield both blocks; otherwise the device is dropped.
                    if (!(b_key1 && b_key2))
                    {
                        isKeyboard = false;
                        
                    }
                }
                else if (isMouse)
                {
                    foreach (var decoded in EncodedItem.DecodeItems(reportDescriptor, 0, reportDescriptor.Length))
                    {
                        if (decoded.ItemType == ItemType.Global
        && decoded.TagForGlobal == GlobalItemTag.ReportSize)
                        {
                            tReportSize = decoded.DataValue;
                        }
                        else if (decoded.ItemType == ItemType.Global
        && decoded.TagForGlobal == GlobalItemTag.ReportCount)
                        {
                            tReportCount = decoded.DataValue;
                        }
                        else if (decoded.ItemType == ItemType.Global
        && decoded.TagForGlobal == GlobalItemTag.UsagePage)
                        {
                            tUsagePage = decoded.DataValue;
                        }
                        else if (decoded.ItemType == ItemType.Local
        && decoded.TagForLocal == LocalItemTag.Usage)
                        {
                            tUsage = decoded.DataValue;
                            // Mouse usages are also kept in order, because one Input item may name
                            // X, Y and wheel together.
                            tUsages.Add(decoded.DataValue);
                        }
                        else if (decoded.ItemType == ItemType.Global
        && decoded.TagForGlobal == GlobalItemTag.ReportID)
                        {
                            tmpReportIndex += 8;
                            continue;
                        }
                        else if (decoded.ItemType == ItemType.Main
        && decoded.TagForMain == MainItemTag.Input)
                        {
                            tInputFlags = decoded.DataValue;
                            // Buttons are a data, variable Input of one-bit fields on the Button
                            // page 0x09; three buttons at offset 8 give index 8, size 3.
                            if (tInputFlags == 0x02 && tUsagePage == 0x09 && tReportSize == 1)
                            {
                                mx_key_index = tmpReportIndex;
                                mx_key_size = tReportCount * tReportSize;
                                tmpReportIndex += tReportCount * tReportSize;
                                b_key = true;
                            }
                            else if (tInputFlags == 0x03 && tUsagePage == 0x09 && tReportSize == 1)
                            {
                                // Constant one-bit button padding is only skipped.
                                tmpReportIndex += tReportCount * tReportSize;
                            }
                            else if (tUsagePage == 0xff00)
                            {
                                tmpReportIndex += tReportCount * tReportSize;
                            }
                            else if (tInputFlags == 0x06 && tUsagePage == 0x01 && tUsages.Count > 1)
                            {
                                // Several usages in one Input item take one ReportSize field each,
                                // in the order they are listed.
                                for (int k = 0; k < tUsages.Count && k < tReportCount; k++)
                                {
                                    // Example: offset 16, ReportSize 8 and usages X (0x30), Y
                                    // (0x31), wheel (0x38) in a data, variable, relative Input
                                    // (0x06) give X at 16, Y at 24 and wheel at 32, each 8 bits
                                    // wide.
                                    uint field_index = tmpReportIndex + (uint)k * tReportSize;
                                    if (tUsages[k] == 0x30)
                                    {
                                        mx_x_index = field_index;
                                        mx_x_size = tReportSize;
                                        b_x = true;
                                    }
                                    else if (tUsages[k] == 0x31)
                                    {
                                        mx_y_index = field_index;
                                        mx_y_size = tReportSize;
                                        b_y = true;
                                    }
                                    else if (tUsages[k] == 0x38)
                                    {
                                        mx_wheel_index = field_index;
                                        mx_wheel_size = tReportSize;
                                        b_wheel = true;
                                    }
                                }
                                // The whole item is then skipped, including any fields past the
                                // listed usages.
                                tmpReportIndex += tReportCount * tReportSize;
                            }
                            else if (tInputFlags == 0x06 && tUsagePage == 0x01 && tUsage == 0x38)
                            {
                                // With a single usage, the field covers the whole item,
                                // ReportCount times ReportSize bits; the X and Y branches below
                                // work the same way.
                                mx_wheel_index = tmpReportIndex;
                                mx_wheel_size = tReportCount * tReportSize;
                                tmpReportIndex += tReportCount * tReportSize;
                                b_wheel = true;
                            }
                            else if (tInputFlags == 0x06 && tUsagePage == 0x01 && tUsage == 0x30)
                            {
                                mx_x_index = tmpReportIndex;
                                mx_x_size = tReportCount * tReportSize;
                                tmpReportIndex += tReportCount * tReportSize;
                                b_x = true;
                            }
                            else if (tInputFlags == 0x06 && tUsagePage == 0x01 && tUsage == 0x31)
                            {
                                mx_y_index = tmpReportIndex;
                                mx_y_size = tReportCount * tReportSize;
                                tmpReportIndex += tReportCount * tReportSize;
                                b_y = true;
                            }
                            else
                            {
                                tmpReportIndex += tReportCount * tReportSize;
                            }
                        }
                        if (decoded.ItemType == ItemType.Main)
                        {
                            // Usages belong to one Main item, so the list is emptied after every
                            // Input, Output, Feature or collection item.
                            tUsages.Clear();
                        }
                    }
                    
                    // A mouse counts only when buttons, X, Y and wheel were all found.
                    if (!(b_key && b_x && b_y && b_wheel))
                    {
                        isMouse = false;
                    }
                }

                if (isMouse || isKeyboard)
                {
                    string manufacturer = "NULL";
                    string product = "NULL";
                    // String lookups can throw; a failed part reads "NULL" in devname.
                    try
                    {
                        manufacturer = i.GetManufacturer();
                    }
                    catch 
                    {
                        manufacturer = "NULL";
                    }
                    try
                    {
                        product = i.GetProductName();
                    }
                    catch
                    {
                        product = "NULL";
                    }
                    devname = manufacturer + " " + product;
                    // Composite device paths carry the interface number after "mi_".
                    // "...&mi_01#..." yields "01", parsed as hex 1, so endpoint becomes 130, and a
                    // path without "mi_" gets 129. endpoint is only written to the log.
                    string[] result = i.DevicePath.Split(new string[] { "mi_" }, StringSplitOptions.RemoveEmptyEntries);

                    if (result.Length == 2)
                    {
                        result = result[1].Split(new char[] { '#', '&' });
                        if (result.Length > 1)
                        {
                            if (result[0].Length == 2)
                            {
                                // The interface number is written in hex, as in mi_0a.
                                endpoint = byte.Parse(result[0], System.Globalization.NumberStyles.HexNumber);
                                endpoint += 129;
                            }
                        }
                    }
                    else if (result.Length == 1)
                    {
                        endpoint = 129;
                    }

                   
                    if (isMouse)
                    {
                        // The layout is kept only when it matches the requested type or ALL;
                        // otherwise nothing is logged for this device.
                        if (dev_type == HIDDEV.DEV_TYPE.MOUSE || dev_type == HIDDEV.DEV_TYPE.ALL)
                        {
                            log.WriteLine("\n[Mouse]:\n");
                            log.WriteLine("   key     index:{0} size:{1}\n   x       index:{2} size:{3}\n   y       index:{4} size:{5}\n   wheel   index:{6} size:{7}\n", mx_key_index, mx_key_size, mx_x_index, mx_x_size, mx_y_index, mx_y_size, mx_wheel_index, mx_wheel_size);
                            HIDDEV hid = new HIDDEV();
                            hid.pid = i.ProductID;
                            hid.vid = i.VendorID;
                            hid.dev_type = HIDDEV.DEV_TYPE.MOUSE;
                            hid.mouse_key_index = mx_key_index;
                            hid.mouse_key_size = mx_key_size;
                            hid.mouse_x_index = mx_x_index;
                            hid.mouse_x_size = mx_x_size;
                            hid.mouse_y_index = mx_y_index;
                            hid.mouse_y_size = mx_y_size;
                            hid.mouse_wheel_index = mx_wheel_index;
                            hid.mouse_wheel_size = mx_wheel_size;
                            rslt.Add(hid);
                            // The flag only controls whether the device details and descriptor
                            // dump are logged.
                            isDeviceFound = true;
                        }  
                    }
                    else if (isKeyboard)
                    {
                        if (dev_type == HIDDEV.DEV_TYPE.KEYBOARD || dev_type == HIDDEV.DEV_TYPE.ALL)
                        {
                            log.WriteLine("\n[KeyBoard]:\n");
                            log.WriteLine("   key1     index:{0} size:{1}\n   key2     index:{2} size:{3}\n", key1_index, key1_size, key2_index, key2_size);
                            HIDDEV hid = new HIDDEV();
                            hid.pid = i.ProductID;
                            hid.vid = i.VendorID;
                            hid.dev_type = HIDDEV.DEV_TYPE.KEYBOARD;
                            hid.keyboard_key1_index = key1_index;
                            hid.keyboard_key1_size = key1_size;
                            hid.keyboard_key2_index = key2_index;
                            hid.keyboard_key2_size = key2_size;
                            rslt.Add(hid);
                            isDeviceFound = true;
                        }
                    }




                    if (isDeviceFound)
                    {


                        // By argument index this prints the vendor ID and then the product ID,
                        // each as four hex digits.
                        log.WriteLine("   vidpid:   {1:X4}{0:X4}\n   devname:  {2}\n   endpoint: {3:X2}", i.ProductID, i.VendorID, devname, endpoint);
                        log.Write("\n{1:X4}:{0:X4}: {2} - {3}\nPATH:{4}\n", i.ProductID, i.VendorID, manufacturer, product, i.DevicePath);
                        log.Write("  ");
                        // The raw descriptor is written as hex bytes, sixteen per line.
                        for (int ii = 0; ii < reportDescriptor.Length; ii++)
                        {
                            log.Write(reportDescriptor[ii].ToString("X2") + " ");
                            log.Write((ii % 16 == 15) ? "\n  " : " ");
                        }
                        log.WriteLine("  ");
                    }

                }


            }
            return rslt;
        }
        
        public void scan()
        {
            // An empty path list means every attached HID device. The returned list is discarded,
            // so this call only logs.
            scan_find(new List<string>(),HIDDEV.DEV_TYPE.ALL);
        }
    }
}
