/*
 * Reads and sets graphics-card values through a local service by sending numbered commands over a
 * named pipe and decoding one integer from each reply. Every static method follows the same
 * sequence: it creates a client stream for the pipe on the local machine, connects on a
 * thread-pool thread, sends one command code (19 through 27, some with an int argument), waits for
 * the write to drain, reads a 9-byte reply and returns the int stored at bytes 5 to 8. No state is
 * shared between methods. Each call opens and closes its own connection, and any exception becomes
 * a return value of -1.
 */
using System.IO.Pipes;
using System.Threading.Tasks;

namespace PredatorSense
{
    /// <summary>
    /// Holds no fields, so its methods can be called in any order and need no setup call first.
    /// </summary>
    public class GPULibraryClass
    {
        // 取得顯示卡數量
        public async static Task<int> GetGraphicCount()
        {
            // Declared before the try so the catch can close it, and stays null if construction
            // itself throws.
            NamedPipeClientStream cline_stream = null;
            try
            {
                // "." targets the local machine, and InOut is required because the same stream
                // writes the command and then reads the reply.
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                // Connect() has no timeout and blocks until the service accepts, so it runs on a
                // pool thread; ConfigureAwait(false) lets the rest of the method resume on any
                // thread.
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int graphicCount = await Task.Run(() =>
                {
                    // Command 19 is sent without a second argument, unlike the per-card queries
                    // below that also pass an index.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 19);
                    // Blocks until the service has read everything written, so the following Read
                    // starts only after the request has been consumed.
                    cline_stream.WaitForPipeDrain();
                    // The reply has a fixed size of 9 bytes, and only the last four are inspected.
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    // BitConverter uses the host byte order: on a little-endian machine, bytes 5
                    // to 8 of 2C 01 00 00 decode as 0x012C, which is 300.
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    return return_value;
                }).ConfigureAwait(false);

                // Closed on the success path as well, so each call leaves no open handle behind.
                cline_stream.Close();
                return graphicCount;
            }
            catch (System.Exception)
            {
                if (cline_stream != null) cline_stream.Close();
                // -1 is returned for every failure, including when no service is listening or the
                // read or decode throws.
                return -1;
            }
        }
        // 取得 GPU 時脈速度
        public async static Task<int> GetGPUCoreFrequency(int graphic_card_index)
        {
            NamedPipeClientStream cline_stream = null;
            try
            {
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int GPU_Clock_Speed = await Task.Run(() =>
                {
                    // The card index is passed through unchanged with no range check here, so an
                    // index at or above the count from GetGraphicCount is left to the service to
                    // handle.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 20, graphic_card_index);
                    cline_stream.WaitForPipeDrain();
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    // Decoded at the same offset as the count query, so every command shares one
                    // reply layout.
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    return return_value;
                }).ConfigureAwait(false);

                cline_stream.Close();
                return GPU_Clock_Speed;
            }
            catch (System.Exception)
            {
                if (cline_stream != null) cline_stream.Close();
                // The pipe is closed only if it was created, and the caller then gets -1 instead
                // of an exception.
                return -1;
            }
        }
        // 取得 GPU 最大時脈速度
        public async static Task<int> GetGPUMaxFrequency(int graphic_card_index)
        {
            NamedPipeClientStream cline_stream = null;
            try
            {
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int GPU_Max_Clock_Speed = await Task.Run(() =>
                {
                    // Command 21 differs from the current-frequency query only in its code; the
                    // argument and the reply handling are the same.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 21, graphic_card_index);
                    cline_stream.WaitForPipeDrain();
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    return return_value;
                }).ConfigureAwait(false);

                cline_stream.Close();
                return GPU_Max_Clock_Speed;
            }
            catch (System.Exception)
            {
                if (cline_stream != null) cline_stream.Close();
                // As in the other methods, a failure anywhere after construction still closes the
                // stream before returning.
                return -1;
            }
        }
        // 取得 GPU 使用量 / 負載
        public async static Task<int> GetGPUUsageLoading(int graphic_card_index)
        {
            NamedPipeClientStream cline_stream = null;
            try
            {
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int usage = await Task.Run(() =>
                {
                    // Command 22, with the card index as its argument.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 22, graphic_card_index);
                    cline_stream.WaitForPipeDrain();
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    // The integer is returned as the service sent it, with no scaling or clamping
                    // on this side.
                    return return_value;
                }).ConfigureAwait(false);

                cline_stream.Close();
                return usage;
            }
            catch (System.Exception)
            {
                if (cline_stream != null) cline_stream.Close();
                return -1;
            }
        }

        // 取得 GPU 溫度
        public async static Task<int> GetGPUTemperature(int graphic_card_index)
        {
            NamedPipeClientStream cline_stream = null;
            try
            {
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int temperature = await Task.Run(() =>
                {
                    // Command 23, sent for the given card index.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 23, graphic_card_index);
                    cline_stream.WaitForPipeDrain();
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    return return_value;
                }).ConfigureAwait(false);

                cline_stream.Close();
                return temperature;
            }
            catch (System.Exception)
            {
                if (cline_stream != null) cline_stream.Close();
                // Same -1 result on failure as the other queries.
                return -1;
            }
        }
        // 取得 GPU 風扇轉速
        public async static Task<int> GetGPUFanSpeed(int graphic_card_index)
        {
            NamedPipeClientStream cline_stream = null;
            try
            {
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int rtn_CON_FAN_REPORT_SPEED = await Task.Run(() =>
                {
                    // Command 24 is the per-card query whose result the method returns as the
                    // current fan reading.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 24, graphic_card_index);
                    cline_stream.WaitForPipeDrain();
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    return return_value;
                }).ConfigureAwait(false);

                cline_stream.Close();
                // Returned unchanged, like the other readings.
                return rtn_CON_FAN_REPORT_SPEED;
            }
            catch (System.Exception)
            {
                if (cline_stream != null) cline_stream.Close();
                return -1;
            }
        }
        // 取得 GPU 最大風扇轉速
        public async static Task<int> GetGPUMaxFanSpeed(int graphic_card_index)
        {
            NamedPipeClientStream cline_stream = null;
            try
            {
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int rtn_CON_FAN_MAX_REPORT_SPEED = await Task.Run(() =>
                {
                    // Command 25 uses the same index argument as command 24.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 25, graphic_card_index);
                    cline_stream.WaitForPipeDrain();
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    return return_value;
                }).ConfigureAwait(false);

                cline_stream.Close();
                return rtn_CON_FAN_MAX_REPORT_SPEED;
            }
            catch (System.Exception)
            {
                if (cline_stream != null) cline_stream.Close();
                // Same failure path: the stream is closed if it exists, and -1 is returned.
                return -1;
            }
        }
        // 取得 GPU 自動調整加速模組狀態
        public async static Task<int> GetGPUCoprocStatus()
        {
            NamedPipeClientStream cline_stream = null;
            try
            {
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int ret_CONN_COPROC_STATUS = await Task.Run(() =>
                {
                    // Command 26 takes no card index, so the result applies to the service as a
                    // whole, not to one card.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 26);
                    cline_stream.WaitForPipeDrain();
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    return return_value;
                }).ConfigureAwait(false);

                cline_stream.Close();
                return ret_CONN_COPROC_STATUS;
            }
            catch (System.Exception)
            {
                // Failure is reported through the same -1 value as the other methods.
                if (cline_stream != null) cline_stream.Close();
                return -1;
            }
        }
        // 設定 GPU 超頻等級
        public async static Task<int> SetGPUOverclockLevel(CommonFunction.Overclocked_Level level)
        {
            NamedPipeClientStream cline_stream = null;
            try
            {
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => cline_stream.Connect()).ConfigureAwait(false);
                int ret_CON_SET_OVERCLOCK = await Task.Run(() =>
                {
                    // The enum is cast to int, so its underlying numeric value is what the service
                    // receives as the argument.
                    TsDotNetLib.IPCMethods.SendCommandByNamedPipe(cline_stream, 27, (int)level);
                    cline_stream.WaitForPipeDrain();
                    var return_buffer = new byte[9];
                    cline_stream.Read(return_buffer, 0, return_buffer.Length);
                    // A setting command still reads the same 9-byte reply, and the int at offset 5
                    // becomes the method's result.
                    int return_value = System.BitConverter.ToInt32(return_buffer, 5);
                    return return_value;
                }).ConfigureAwait(false);

                cline_stream.Close();
                // The service's reply value is passed back to the caller, so the caller can check
                // what the service returned after the setting request.
                return ret_CON_SET_OVERCLOCK;
            }
            catch (System.Exception)
            {
                if (cline_stream != null) cline_stream.Close();
                // -1 is returned here too, so a failed set cannot be told apart by return code
                // from a reply of -1 decoded from the service.
                return -1;
            }
        }
    }
}
