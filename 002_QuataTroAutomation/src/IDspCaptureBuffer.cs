/*
 * Uploads a capture buffer over a DSP command connection into an IDspCapBufData out parameter and
 * returns an IDspCapBufferReturn status. Overloads add a buffer number, a progress bar or both.
 * Write-only properties set the variables, the re-arm flag and the device name.
 */
using System.Collections;

namespace QuataTro.Automation
{
    public interface IDspCaptureBuffer
    {
        IDspCapBufferReturn UploadCaptureBuffer(IAdlDspCommandConnection connection, out IDspCapBufData data);
        IDspCapBufferReturn UploadCaptureBuffer(IAdlDspCommandConnection connection, out IDspCapBufData data, IProgressBar progress);
        IDspCapBufferReturn UploadCaptureBuffer(IAdlDspCommandConnection connection, int bufferNumber, out IDspCapBufData data);
        IDspCapBufferReturn UploadCaptureBuffer(IAdlDspCommandConnection connection, int bufferNumber, out IDspCapBufData data, IProgressBar progress);

        IEnumerable Variables { set; }
        bool ReArmBuffer { set; }
        string DeviceName { set; }
        /// <summary>
        /// Queries upload status through the given connection and returns it as a bool.
        /// </summary>
        bool BufferUploadStatus(IAdlDspCommandConnection connection);
    }
}
