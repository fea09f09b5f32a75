/*
 * Checks the edge rules that the controller jobs depend on. These are failures with no host or a
 * negative timeout, the exact byte that means emergency stop, the licence clock check and how PLC
 * area letters are matched. They also cover how file paths map to program names and the codes
 * returned for out-of-range or mismatched input. Each test opens its own connection, and one makes
 * its own temporary folder because this class keeps none. Named codes come from
 * CallenoRemoteCNC.ErrorCode, while plain numbers such as 2, 3 and -18 are checked as returned.
 */
using System;
using System.IO;
using System.Linq;
using Calleno.Remote;
using Xunit;

namespace Calleno.Remote.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Cast once so they compare directly with the short codes the calls return.
        /// </summary>
        private const short SocketError = (short)CallenoRemoteCNC.ErrorCode.SocketError;
        private const short ErrorData = (short)CallenoRemoteCNC.ErrorCode.ErrorData;

        [Fact]
        public void No_host_or_a_negative_timeout_gives_socket_error()
        {
            // Both constructions must leave the object unconnected, with empty identity strings
            // and SocketError from every call tried.
            foreach (var cnc in new[] { new CallenoRemoteCNC(""), new CallenoRemoteCNC("127.0.0.1", -1) })
            {
                using (cnc)
                {
                    string main, cur, mode, status, alarm, emg;
                    int seq;
                    long free;
                    Assert.False(cnc.isConnected());
                    Assert.Equal("", cnc.SeriesNo);
                    Assert.Equal("", cnc.MainBoardPlatformName);
                    Assert.Equal(SocketError, cnc.READ_CncFreeSpace(out free));
                    Assert.Equal(SocketError, cnc.READ_status(out main, out cur, out seq, out mode, out status, out alarm, out emg));
                    // Even on failure the status outputs are filled with "****" rather than left
                    // null.
                    Assert.Equal(new[] { "****", "****", "****" }, new[] { status, alarm, emg });
                }
            }
        }

        [Fact]
        public void Emergency_stop_is_only_0xff_at_C36()
        {
            using (var cnc = Connection.Open())
            {
                string main, cur, mode, status, alarm, emg;
                int seq;
                // 0xff at byte 35 and 0xfe at byte 36 each leave alarm and emergency clear, so
                // only 0xff at C36 counts.
                foreach (var write in new[] { Tuple.Create(35, (byte)0xff), Tuple.Create(36, (byte)0xfe) })
                {
                    cnc.WRITE_plc_cbit(write.Item1, write.Item1, new[] { write.Item2 });
                    Assert.Equal(0, cnc.READ_status(out main, out cur, out seq, out mode, out status, out alarm, out emg));
                    Assert.Equal(new[] { "****", "****" }, new[] { alarm, emg });
                }
            }
        }

        [Fact]
        public void A_clock_before_the_licence_period_gives_version_mismatch()
        {
            using (var cnc = Connection.Open())
            {
                string status, start, expire;
                int remain;
                // Setting the date to 2000 puts the clock before the licence start, so the period
                // read fails with VersionMismach and status "error".
                Assert.Equal(0, cnc.WRITE_remoteDate(2000, 1, 1));
                Assert.Equal((short)CallenoRemoteCNC.ErrorCode.VersionMismach, cnc.READ_useTime(out status, out start, out expire, out remain));
                Assert.Equal("error", status);
            }
        }

        [Fact]
        public void Plc_type2_gives_the_end_number_by_letter_in_either_case()
        {
            using (var cnc = Connection.Open())
            {
                short type = -1;
                int start, end;
                foreach (var area in new[] { Tuple.Create("i", 255), Tuple.Create("o", 255), Tuple.Create("s", 511), Tuple.Create("a", 511), Tuple.Create("r", 65535) })
                {
                    Assert.Equal(0, cnc.READ_plc_type2(area.Item1, out type, out start, out end));
                    Assert.Equal(area.Item2, end);
                }
                // type keeps the value from the last area read, r, which is 2 like uppercase R.
                Assert.Equal(2, type);
                // An unknown letter returns -18.
                Assert.Equal(-18, cnc.READ_plc_type2("X", out type, out start, out end));
            }
        }

        [Fact]
        public void Plc_addr_routes_by_exact_letter()
        {
            using (var cnc = Connection.Open())
            {
                short type;
                byte[] bytes;
                short[] shorts;
                int[] ints;
                foreach (string letter in new[] { "I", "S" })
                {
                    Assert.Equal(0, cnc.WRITE_plc_addr(letter, 7, 7, 0, new byte[] { (byte)letter[0] }, null, null));
                    Assert.Equal(0, cnc.READ_plc_addr(letter, 7, 7, out type, out bytes, out shorts, out ints));
                    Assert.Equal(new[] { (byte)letter[0] }, bytes);
                }
                // Type 2 for R uses the int array and leaves bytes null on read.
                Assert.Equal(0, cnc.WRITE_plc_addr("R", 7, 8, 2, null, null, new[] { 70, 80 }));
                Assert.Equal(0, cnc.READ_plc_addr("R", 7, 8, out type, out bytes, out shorts, out ints));
                Assert.Equal(new[] { 70, 80 }, ints);
                Assert.Null(bytes);
                Assert.Equal(0, cnc.READ_plc_addr("O", 0, 255, out type, out bytes, out shorts, out ints));
                Assert.Equal(256, bytes.Length);
                Assert.Equal(0, cnc.READ_plc_addr("A", 0, 511, out type, out bytes, out shorts, out ints));
                Assert.Equal(512, bytes.Length);

                // Unlike READ_plc_type2, this call needs uppercase letters, so "i" gives
                // ErrorData; O and A can be read here but not written.
                Assert.Equal(ErrorData, cnc.READ_plc_addr("i", 7, 7, out type, out bytes, out shorts, out ints));
                Assert.Equal(ErrorData, cnc.WRITE_plc_addr("O", 7, 7, 0, new byte[] { 1 }, null, null));
                Assert.Equal(ErrorData, cnc.WRITE_plc_addr("A", 7, 7, 0, new byte[] { 1 }, null, null));
                Assert.Equal(-18, cnc.READ_plc_addr("X", 7, 7, out type, out bytes, out shorts, out ints));
                Assert.Equal(-18, cnc.WRITE_plc_addr("X", 7, 7, 0, new byte[] { 1 }, null, null));

                // A type that does not match the area's writes nothing and says so.
                Assert.Equal(ErrorData, cnc.WRITE_plc_addr("I", 7, 7, 2, new byte[] { 1 }, null, null));
                // The byte written at I7 by the loop above must still be there.
                cnc.READ_plc_ibit(7, 7, out bytes);
                Assert.Equal(new[] { (byte)'I' }, bytes);
            }
        }

        [Fact]
        public void An_unknown_work_coordinate_gives_socket_error()
        {
            using (var cnc = Connection.Open())
            {
                float[] data;
                // G60 lies outside EXT and G54 to G59, so the read gives SocketError with null
                // data.
                Assert.Equal(SocketError, cnc.READ_work_coord_single("G60", out data));
                Assert.Null(data);
            }
        }

        [Fact]
        public void File_names_and_folders()
        {
            // This class has no shared folder, so the test makes one and removes it in finally.
            string dir = Path.Combine(Path.GetTempPath(), "CallenoRemoteCNC.Tests." + Guid.NewGuid().ToString("N"));
            string sub = Directory.CreateDirectory(Path.Combine(dir, "sub")).FullName;
            try
            {
                using (var cnc = Connection.Open())
                {
                    string[][] list;
                    File.WriteAllText(Path.Combine(sub, "O3000"), "M30\n");
                    // Only the file name counts as the program name, so an upload from a subfolder
                    // is listed as O3000.
                    Assert.Equal(0, cnc.UPLOAD_nc_mem(Path.Combine(sub, "O3000")));
                    Assert.Equal(0, cnc.READ_nc_mem_list(out list));
                    Assert.Equal("O3000", list.Single()[0]);
                    Assert.Equal(0, cnc.DOWNLOAD_nc_mem("O3000", dir));
                    Assert.Equal("M30\n", File.ReadAllText(Path.Combine(dir, "O3000")));
                    // A controller path with a leading separator still lands under the chosen folder.
                    Directory.CreateDirectory(Path.Combine(dir, "NcFiles"));
                    Assert.Equal(0, cnc.DOWNLOAD_nc_mem("/NcFiles/O3000", dir));
                    Assert.Equal("M30\n", File.ReadAllText(Path.Combine(dir, "NcFiles", "O3000")));
                    // Delete also accepts a full PC path and uses its file name; a second delete
                    // of O3000 finds nothing and gives ErrorData.
                    Assert.Equal(0, cnc.DEL_nc_mem(Path.Combine(sub, "O3000")));
                    Assert.Equal(0, cnc.READ_nc_mem_list(out list));
                    Assert.Empty(list);
                    Assert.Equal(ErrorData, cnc.DEL_nc_mem("O3000"));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Out_of_range_and_wrong_length_come_back_as_the_controller_code()
        {
            using (var cnc = Connection.Open())
            {
                byte[] bytes;
                int[] numbers;
                double[] data;
                double[][] rows;
                Assert.Equal(3, cnc.READ_plc_ibit(0, 256, out bytes));
                Assert.Null(bytes);
                // 34 to 99 falls in the gap between macro ranges 1-33 and 100-199, and offset row
                // 32 is past the last index 31; both give 3.
                Assert.Equal(3, cnc.READ_macro_scope(34, 99, out numbers, out data));
                Assert.Equal(3, cnc.READ_offset_scope(30, 32, out rows));
                // Code 2 marks value arrays whose length does not match: two registers with one
                // value, two macro numbers with one value, and one offset value where a row holds
                // four.
                Assert.Equal(2, cnc.WRITE_plc_register(0, 1, new[] { 1 }));
                Assert.Equal(2, cnc.WRITE_macro_all(new[] { 1, 2 }, new[] { 1.0 }));
                Assert.Equal(2, cnc.WRITE_offset_single(0, new[] { 1.0 }));
            }
        }
    }
}
