/*
 * Exercises each controller job of CallenoRemoteCNC through a connection from Connection.Open,
 * checking the returned code (0 means success) and the values read back after a write. Every test
 * opens and disposes its own connection. The assertions expect each connection to start from
 * default values: empty program memory, three axes X, Y and Z, zeroed timers and no alarm. File
 * jobs use a temporary folder that the constructor creates and Dispose removes with its contents,
 * and xUnit makes a new instance per test, so each test gets its own folder. Most tests write
 * through one call and read through another, so a mismatch between the two sides of a job shows
 * up.
 */
using System;
using System.IO;
using System.Linq;
using Calleno.Remote;
using Xunit;

namespace Calleno.Remote.Tests
{
    /// <summary>
    /// One short test for each job of CallenoRemoteCNC, on the stand-in controller.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" form (32 hex digits, no dashes) makes the folder name unique per instance,
        /// so parallel or leftover runs never share files.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "CallenoRemoteCNC.Tests." + Guid.NewGuid().ToString("N"));

        public JobTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes files written by uploads and downloads; a plain
            // delete would throw on a folder that is not empty.
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Writes text to a named file in the test folder and returns its full path, ready for an
        /// upload call; the file name becomes the program name on the controller, as Nc_programs
        /// shows.
        /// </summary>
        private string PcFile(string name, string text)
        {
            string path = Path.Combine(m_Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void Probes_an_address()
        {
            // This static check needs no opened connection; the loopback address with the value
            // 1000 must report true.
            Assert.True(CallenoRemoteCNC.isDipoleSupported("127.0.0.1", 1000));
        }

        [Fact]
        public void Memory_disk_and_usb()
        {
            using (var cnc = Connection.Open())
            {
                long free, ncFree, disk;
                Assert.Equal(0, cnc.READ_CncFreeSpace(out free));
                // The uploaded text "G01 X10\n" is 8 characters, so free program memory must drop
                // by exactly 8 from the first reading.
                Assert.Equal(0, cnc.UPLOAD_nc_mem(PcFile("O1000", "G01 X10\n")));
                Assert.Equal(0, cnc.READ_nc_freespace(out ncFree));
                Assert.Equal(free - 8, ncFree);
                Assert.Equal(0, cnc.READ_diskCFreeSpace(out disk));
                // Disk space is only checked to be positive, and with no USB device the USB check
                // is false.
                Assert.True(disk > 0);
                Assert.Equal(0, cnc.ClearCache());
                Assert.False(cnc.isUSBExist());
            }
        }

        [Fact]
        public void Licence_period()
        {
            using (var cnc = Connection.Open())
            {
                string status, start, expire;
                int remain;
                Assert.Equal(0, cnc.READ_useTime(out status, out start, out expire, out remain));
                Assert.Equal("Limited", status);
                // Start and expiry use the yyyy/MM/dd text form; the period begins today and ends
                // 30 days later, so 30 days remain.
                Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd"), start);
                Assert.Equal(DateTime.Today.AddDays(30).ToString("yyyy/MM/dd"), expire);
                Assert.Equal(30, remain);
            }
        }

        [Fact]
        public void Clock()
        {
            using (var cnc = Connection.Open())
            {
                DateTime time;
                Assert.Equal(0, cnc.WRITE_remoteDate(2030, 6, 15));
                Assert.Equal(0, cnc.WRITE_remoteTime(8, 30, 0));
                Assert.Equal(0, cnc.READ_remoteTime(out time));
                // The time read back may be a little later than the time written, so a five-second
                // window is accepted instead of an exact match.
                Assert.InRange(time, new DateTime(2030, 6, 15, 8, 30, 0), new DateTime(2030, 6, 15, 8, 30, 5));
            }
        }

        [Fact]
        public void Machine_information()
        {
            using (var cnc = Connection.Open())
            {
                short axes, maxAxes;
                string type, series, version;
                string[] names;
                Assert.Equal(0, cnc.READ_information(out axes, out type, out maxAxes, out series, out version, out names));
                Assert.Equal(3, axes);
                Assert.Equal(3, maxAxes);
                Assert.Equal(new[] { "X", "Y", "Z" }, names);
                // The identity text may sit in any of type, series or version, so the three
                // strings are joined before the search.
                Assert.Contains("Stand-in", type + series + version);
            }
        }

        [Fact]
        public void Running_state()
        {
            using (var cnc = Connection.Open())
            {
                string main, cur, mode, status, alarm, emg;
                int seq;
                Assert.Equal(0, cnc.READ_status(out main, out cur, out seq, out mode, out status, out alarm, out emg));
                // A fresh connection reads mode MEM and status READY, and "****" means no alarm
                // and no emergency stop.
                Assert.Equal(new[] { "MEM", "READY", "****", "****" }, new[] { mode, status, alarm, emg });
                // Setting PLC C byte 36 to 0xff raises both the alarm and the emergency stop,
                // which the next status read reports.
                Assert.Equal(0, cnc.WRITE_plc_cbit(36, 36, new byte[] { 0xff }));
                Assert.Equal(0, cnc.READ_status(out main, out cur, out seq, out mode, out status, out alarm, out emg));
                Assert.Equal(new[] { "ALARM", "EMG" }, new[] { alarm, emg });
            }
        }

        [Fact]
        public void Axis_positions()
        {
            using (var cnc = Connection.Open())
            {
                string[] names, units;
                short dec;
                float[] mach, abs, rel, dist;
                // Only Y's relative position is set, so X and Z stay 0 and the relative array
                // reads 0, 12.5, 0 in axis order.
                Assert.Equal(0, cnc.WRITE_relpos("Y", 12.5));
                Assert.Equal(0, cnc.READ_position(out names, out dec, out units, out mach, out abs, out rel, out dist));
                Assert.Equal(new[] { "X", "Y", "Z" }, names);
                // Three decimal places and mm units are the defaults for every axis.
                Assert.Equal(3, dec);
                Assert.Equal(new[] { "mm", "mm", "mm" }, units);
                Assert.Equal(new[] { 0f, 12.5f, 0f }, rel);
                // Machine, absolute and distance arrays are only checked for one value per axis.
                Assert.All(new[] { mach, abs, dist }, a => Assert.Equal(3, a.Length));
            }
        }

        [Fact]
        public void Modal_codes_come_from_system_variables()
        {
            using (var cnc = Connection.Open())
            {
                string[] codes;
                double[] groups, work;
                // The modal G codes must match what the system variables hold, so the test
                // rebuilds the expected list from those variables.
                Assert.Equal(0, cnc.READ_gcode(out codes));
                Assert.Equal(0, cnc.READ_system_variable(1, 1000, 1028, out groups));
                Assert.Equal(0, cnc.READ_system_variable(1, 1040, 1040, out work));
                // Variables 1000 to 1028 give 29 values, and only the even positions (0, 2, ...
                // 28) are group codes, giving 15 codes such as 1 -> "G01". The work coordinate
                // from variable 1040 is added as 54 plus its value, so 0 -> "G54", for 16 codes in
                // all.
                var expected = groups.Where((v, i) => i % 2 == 0).Select(v => "G" + ((int)v).ToString("00")).ToList();
                expected.Add("G" + (54 + (int)work[0]));
                Assert.Equal(expected, codes);
                Assert.Equal("G01", codes[0]);
                Assert.Equal("G54", codes.Last());

                int h, d, t, m, f, s;
                Assert.Equal(0, cnc.READ_othercode(out h, out d, out t, out m, out f, out s));
                // H, D, T, M, F and S map in that order to variables 1032, 1030, 1036, 1038, 1046
                // and 1034; each is read as a one-value range and cut to int.
                var variables = new[] { 1032, 1030, 1036, 1038, 1046, 1034 }.Select(n =>
                {
                    double[] v;
                    cnc.READ_system_variable(1, n, n, out v);
                    return (int)v[0];
                });
                Assert.Equal(variables, new[] { h, d, t, m, f, s });
                // All six values differ, so a swapped mapping cannot pass just because two codes
                // happen to be equal.
                Assert.Equal(6, new[] { h, d, t, m, f, s }.Distinct().Count());
            }
        }

        [Fact]
        public void Spindle_and_feed()
        {
            using (var cnc = Connection.Open())
            {
                float ovFeed, ovSpindle, actFeed;
                int actSpindle;
                // Parameter 4 drives the spindle override, so writing 80 makes it read 80. Feed
                // override stays 100, and actual feed and spindle speed stay 0.
                Assert.Equal(0, cnc.WRITE_param_single(4, 80));
                Assert.Equal(0, cnc.READ_spindle(out ovFeed, out ovSpindle, out actFeed, out actSpindle));
                Assert.Equal(new[] { 100f, 80f, 0f }, new[] { ovFeed, ovSpindle, actFeed });
                Assert.Equal(0, actSpindle);
            }
        }

        [Fact]
        public void Timers()
        {
            using (var cnc = Connection.Open())
            {
                int powerOn, cutting, cycle, work;
                Assert.Equal(0, cnc.READ_time(out powerOn, out cutting, out cycle, out work));
                // A fresh connection reports all four timers as zero.
                Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { powerOn, cutting, cycle, work });
            }
        }

        [Fact]
        public void Part_count_and_work_record()
        {
            using (var cnc = Connection.Open())
            {
                int count, required, total;
                // Parameters 0, 1 and 2 hold part count, required count and total count, so they
                // read back as 7, 10 and 100.
                cnc.WRITE_param_single(0, 7);
                cnc.WRITE_param_single(1, 10);
                cnc.WRITE_param_single(2, 100);
                Assert.Equal(0, cnc.READ_part_count(out count, out required, out total));
                Assert.Equal(new[] { 7, 10, 100 }, new[] { count, required, total });
                string record = Path.Combine(m_Dir, "record.csv");
                Assert.Equal(0, cnc.DOWNLOAD_work_record(record));
                // The downloaded work record contains the three counts joined by commas in that
                // order.
                Assert.Contains("7,10,100", File.ReadAllText(record));
            }
        }

        [Fact]
        public void Alarms()
        {
            using (var cnc = Connection.Open())
            {
                bool isAlarm;
                string[] msg, history;
                DateTime[] time;
                cnc.WRITE_plc_cbit(36, 36, new byte[] { 0xff });
                Assert.Equal(0, cnc.READ_alm_current(out isAlarm, out msg, out time));
                Assert.True(isAlarm);
                Assert.Single(msg);
                cnc.WRITE_plc_cbit(36, 36, new byte[] { 0 });
                Assert.Equal(0, cnc.READ_alm_current(out isAlarm, out msg, out time));
                Assert.False(isAlarm);
                Assert.Empty(msg);
                Assert.Equal(0, cnc.READ_alm_history(out history, out time));
                Assert.Single(history);
                Assert.Single(time);
            }
        }

        [Fact]
        public void Work_coordinates()
        {
            using (var cnc = Connection.Open())
            {
                string[] axes, names;
                float[][] data;
                float[] single;
                short count;
                Assert.Equal(0, cnc.READ_work_coord_axis(out axes));
                Assert.Equal(new[] { "X", "Y", "Z" }, axes);
                Assert.Equal(0, cnc.READ_work_coord_count(out count));
                // Seven coordinate systems: EXT plus G54 to G59.
                Assert.Equal(7, count);
                // Writing all takes names and rows in matching order; G56 is then written on its
                // own.
                Assert.Equal(0, cnc.WRITE_work_coord_all(new[] { "G54", "G55" }, new[] { new[] { 1f, 2f, 3f }, new[] { 4f, 5f, 6f } }));
                Assert.Equal(0, cnc.WRITE_work_coord_single("G56", new[] { 7f, 8f, 9f }));
                // Scope indexes count EXT as 0, so 1 to 2 selects G54 and G55. Here data[1] is
                // G55, while in the full list below data[1] is G54.
                Assert.Equal(0, cnc.READ_work_coord_scope(1, 2, out names, out data));
                Assert.Equal(new[] { "G54", "G55" }, names);
                Assert.Equal(new[] { 4f, 5f, 6f }, data[1]);
                Assert.Equal(0, cnc.READ_work_coord_single("G56", out single));
                Assert.Equal(new[] { 7f, 8f, 9f }, single);
                Assert.Equal(0, cnc.READ_work_coord_all(out names, out data));
                Assert.Equal(new[] { "EXT", "G54", "G55", "G56", "G57", "G58", "G59" }, names);
                Assert.Equal(new[] { 1f, 2f, 3f }, data[1]);
            }
        }

        [Fact]
        public void Macro_variables()
        {
            using (var cnc = Connection.Open())
            {
                int[][] scope;
                int[] numbers;
                double[] data;
                double single;
                Assert.Equal(0, cnc.READ_macro_variable(out scope));
                // Macro ranges come as inclusive pairs 1-33, 100-199 and 500-999, which hold 33 +
                // 100 + 500 = 633 variables, the length checked for the full read below.
                Assert.Equal(new[] { 1, 33, 100, 199, 500, 999 }, scope.SelectMany(s => s));
                Assert.Equal(0, cnc.WRITE_macro_all(new[] { 100, 101 }, new[] { 1.5, 2.5 }));
                Assert.Equal(0, cnc.WRITE_macro_single(500, 9));
                Assert.Equal(0, cnc.READ_macro_scope(100, 101, out numbers, out data));
                Assert.Equal(new[] { 100, 101 }, numbers);
                Assert.Equal(new[] { 1.5, 2.5 }, data);
                Assert.Equal(0, cnc.READ_macro_single(500, out single));
                Assert.Equal(9, single);
                Assert.Equal(0, cnc.READ_macro_all(out numbers, out data));
                Assert.Equal(633, numbers.Length);
                // The position of number 500 is looked up rather than assumed, since the numbers
                // are not one contiguous range.
                Assert.Equal(9, data[Array.IndexOf(numbers, 500)]);
            }
        }

        [Fact]
        public void Parameters()
        {
            using (var cnc = Connection.Open())
            {
                int max, count;
                int[] data, index, value;
                string[] text, bound;
                Assert.Equal(0, cnc.READ_param_max(out max));
                Assert.Equal(0, cnc.WRITE_param_single(3, 150));
                // Ranges are inclusive, so 0 to max returns max + 1 values.
                Assert.Equal(0, cnc.READ_param_data(0, max, out data));
                Assert.Equal(max + 1, data.Length);
                Assert.Equal(150, data[3]);
                Assert.Equal(0, cnc.READ_param_schema(out index, out value, out text, out bound, out count));
                // Schema values must equal the data read, and count, text and bound all cover
                // every parameter.
                Assert.Equal(data, value);
                Assert.Equal(new[] { max + 1, max + 1, max + 1 }, new[] { count, text.Length, bound.Length });
                // The same parameter accepts 150 but refuses 201 with code 5.
                Assert.Equal(5, cnc.WRITE_param_single(3, 201));
            }
        }

        [Fact]
        public void Plc_areas()
        {
            using (var cnc = Connection.Open())
            {
                byte[] bytes;
                int[] ints, setting;
                short[] state;
                string register;
                Assert.Equal(0, cnc.WRITE_plc_ibit(0, 1, new byte[] { 1, 2 }));
                Assert.Equal(0, cnc.READ_plc_ibit(0, 1, out bytes));
                Assert.Equal(new byte[] { 1, 2 }, bytes);
                Assert.Equal(0, cnc.WRITE_plc_cbit(10, 11, new byte[] { 3, 4 }));
                Assert.Equal(0, cnc.READ_plc_cbit(10, 11, out bytes));
                Assert.Equal(new byte[] { 3, 4 }, bytes);
                Assert.Equal(0, cnc.WRITE_plc_sbit(511, 511, new byte[] { 5 }));
                // S byte 511 is the last valid address; reading 510 to 511 shows the unwritten 510
                // as 0.
                Assert.Equal(0, cnc.READ_plc_sbit(510, 511, out bytes));
                Assert.Equal(new byte[] { 0, 5 }, bytes);
                // O covers 0 to 255 and A covers 0 to 511, so full reads give 256 and 512 bytes.
                Assert.Equal(0, cnc.READ_plc_obit(0, 255, out bytes));
                Assert.Equal(256, bytes.Length);
                Assert.Equal(0, cnc.READ_plc_abit(0, 511, out bytes));
                Assert.Equal(512, bytes.Length);
                Assert.Equal(0, cnc.WRITE_plc_register(100, 102, new[] { 1, 2, 3 }));
                Assert.Equal(0, cnc.READ_plc_register(100, 102, out ints));
                Assert.Equal(new[] { 1, 2, 3 }, ints);
                // The single-register overload returns the value as text, here "2" for register
                // 101.
                Assert.Equal(0, cnc.READ_plc_register(101, out register));
                Assert.Equal("2", register);
                // Timer and counter reads return three parallel arrays with one entry per number
                // in the inclusive range: 4 for 0 to 3, 2 for 0 to 1.
                Assert.Equal(0, cnc.READ_plc_timer(0, 3, out ints, out setting, out state));
                Assert.Equal(new[] { 4, 4, 4 }, new[] { ints.Length, setting.Length, state.Length });
                Assert.Equal(0, cnc.READ_plc_counter(0, 1, out ints, out setting, out state));
                Assert.Equal(new[] { 2, 2, 2 }, new[] { ints.Length, setting.Length, state.Length });
            }
        }

        [Fact]
        public void Plc_by_area_letter()
        {
            using (var cnc = Connection.Open())
            {
                short type;
                int start, end;
                byte[] bytes;
                short[] shorts;
                int[] ints;
                Assert.Equal(0, cnc.READ_plc_type("R", out type));
                // Area R reports type 2, and area C reports type 0 with numbers 0 to 511.
                Assert.Equal(2, type);
                Assert.Equal(0, cnc.READ_plc_type2("C", out type, out start, out end));
                Assert.Equal(new[] { 0, 0, 511 }, new[] { type, start, end });
                // Type 0 takes the byte array, with the short and int arrays passed as null; a
                // byte read leaves the short output null.
                Assert.Equal(0, cnc.WRITE_plc_addr("C", 5, 6, 0, new byte[] { 9, 8 }, null, null));
                Assert.Equal(0, cnc.READ_plc_addr("C", 5, 6, out type, out bytes, out shorts, out ints));
                Assert.Equal(new byte[] { 9, 8 }, bytes);
                Assert.Null(shorts);
            }
        }

        [Fact]
        public void Plc_program()
        {
            using (var cnc = Connection.Open())
            {
                string version;
                Assert.Equal(0, cnc.READ_plc_ver(out version));
                Assert.Contains("PLC", version);
                // Uploading a ladder file and downloading it back must return the same text.
                Assert.Equal(0, cnc.UPLOAD_plc_file(PcFile("main.lad", "LD X0\nOUT Y0\n")));
                string back = Path.Combine(m_Dir, "back.lad");
                Assert.Equal(0, cnc.DOWNLOAD_plc_ladder(back));
                Assert.Equal("LD X0\nOUT Y0\n", File.ReadAllText(back));
            }
        }

        [Fact]
        public void Debug_and_system_variables()
        {
            using (var cnc = Connection.Open())
            {
                int[] debug;
                double[] system;
                Assert.Equal(0, cnc.READ_debug_variable(0, 9, out debug));
                // Debug variables 0 to 9 inclusive give 10 values.
                Assert.Equal(10, debug.Length);
                Assert.Equal(0, cnc.READ_system_variable(1, 1030, 1034, out system));
                Assert.Equal(5, system.Length);
                // A first argument of 1 is accepted for system variables; 2 returns code 5 for the
                // same range.
                Assert.Equal(5, cnc.READ_system_variable(2, 1030, 1034, out system));
            }
        }

        [Fact]
        public void Tool_offsets()
        {
            using (var cnc = Connection.Open())
            {
                string[] titles;
                short count;
                double[][] all, scope;
                double[] single;
                // Three rows of four values each, matching the four offset titles; writing all
                // fills rows from index 0, as the scope read shows.
                var rows = new[] { new[] { 1.0, 0, 0, 0 }, new[] { 2.0, 0, 0, 0 }, new[] { 3.0, 0, 0, 0 } };
                Assert.Equal(0, cnc.READ_offset_title(out titles));
                Assert.Equal(4, titles.Length);
                Assert.Equal(0, cnc.READ_offset_count(out count));
                // There are 32 offset rows, indexed from 0.
                Assert.Equal(32, count);
                Assert.Equal(0, cnc.WRITE_offset_all(rows));
                Assert.Equal(0, cnc.READ_offset_scope(0, 2, out scope));
                Assert.Equal(rows, scope);
                Assert.Equal(0, cnc.WRITE_offset_single(5, new[] { 5.5, 0.1, 2, 0 }));
                Assert.Equal(0, cnc.READ_offset_single(5, out single));
                Assert.Equal(new[] { 5.5, 0.1, 2, 0 }, single);
                Assert.Equal(0, cnc.READ_offset_all(out all));
                // The full read returns all 32 rows, and row 5 holds the values written on their
                // own.
                Assert.Equal(count, all.Length);
                Assert.Equal(single, all[5]);
            }
        }

        [Fact]
        public void Operator_log()
        {
            using (var cnc = Connection.Open())
            {
                string[] log;
                int count = 0;
                // Two logged actions: a macro write, then a parameter write.
                cnc.WRITE_macro_single(1, 1);
                cnc.WRITE_param_single(0, 1);
                // A count of 0 reads all entries and returns how many came back; entries come
                // oldest first, so log[0] is the macro write.
                Assert.Equal(0, cnc.READ_nc_OPLog(out log, ref count));
                Assert.Equal(2, count);
                Assert.Contains("SetMacroData", log[0]);
                // Count 1 asks for one entry and gets only the latest, the parameter write.
                count = 1;
                Assert.Equal(0, cnc.READ_nc_OPLog(out log, ref count));
                Assert.Equal(1, count);
                Assert.Contains("SetParam", log.Single());
            }
        }

        [Fact]
        public void Nc_programs()
        {
            using (var cnc = Connection.Open())
            {
                string[][] list;
                Assert.Equal(0, cnc.UPLOAD_nc_mem(PcFile("O1000", "G00 X0\n")));
                Assert.Equal(0, cnc.UPLOAD_nc_mem(PcFile("O2000", "G01 X100 F50\n")));
                Assert.True(cnc.isFileUploadDone);
                Assert.Equal(0, cnc.FileUploadErrorCode);
                // Progress reflects only the last upload: "G01 X100 F50\n" is 13 bytes, and the
                // earlier 7-byte file is not added.
                Assert.Equal(13u, cnc.FileUploadTotalProgress);
                Assert.Equal(13u, cnc.FileUploadCurrentProgress);
                Assert.Equal(0, cnc.READ_nc_mem_list(out list));
                Assert.Equal(new[] { "O1000", "O2000" }, list.Select(r => r[0]));
                // Choosing O2000 as main program shows up as the main program in the next status
                // read.
                Assert.Equal(0, cnc.WRITE_nc_main("O2000"));

                string main, cur, mode, status, alarm, emg, block;
                int seq, pointer;
                cnc.READ_status(out main, out cur, out seq, out mode, out status, out alarm, out emg);
                Assert.Equal("O2000", main);

                // Download takes a folder and writes the program there under its own name.
                string back = Directory.CreateDirectory(Path.Combine(m_Dir, "back")).FullName;
                Assert.Equal(0, cnc.DOWNLOAD_nc_mem("O2000", back));
                Assert.Equal("G01 X100 F50\n", File.ReadAllText(Path.Combine(back, "O2000")));
                Assert.True(cnc.isFileDownloadDone);
                Assert.Equal(0, cnc.FileDownloadErrorCode);
                // Download progress counts the 13 bytes of the one file.
                Assert.Equal(13u, cnc.FileDownloadTotalProgress);
                Assert.Equal(13u, cnc.FileDownloadCurrentProgress);

                // Deleting by program name leaves only O2000 in the list.
                Assert.Equal(0, cnc.DEL_nc_mem("O1000"));
                Assert.Equal(0, cnc.READ_nc_mem_list(out list));
                Assert.Equal(new[] { "O2000" }, list.Select(r => r[0]));
                Assert.Equal(0, cnc.READ_nc_pointer(out pointer));
                // Current block is not supported and comes back empty rather than null.
                Assert.Equal((short)CallenoRemoteCNC.ErrorCode.NotSupported, cnc.READ_nc_current_block(out block));
                Assert.Equal("", block);
            }
        }

        [Fact]
        public void Software_and_parameter_files()
        {
            using (var cnc = Connection.Open())
            {
                // Software and parameter uploads share the progress counters: 4 bytes for "1234",
                // then 6 for "123456", each replacing the previous total.
                Assert.Equal(0, cnc.UPLOAD_software(PcFile("app.bin", "1234")));
                Assert.Equal(4u, cnc.FileUploadTotalProgress);
                Assert.Equal(0, cnc.UPLOAD_param_file(PcFile("machine.prm", "123456")));
                Assert.Equal(6u, cnc.FileUploadTotalProgress);
            }
        }
    }
}
