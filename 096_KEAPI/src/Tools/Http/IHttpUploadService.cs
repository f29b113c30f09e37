/*
 * Uploads sized data in chunks and returns a Uri; compression and chunk-method options default to
 * off and the offset to 0.
 */
using System;
using TelnoVik.LIT.KELite.Tools.Data;

// ReSharper disable once CheckNamespace

namespace KE.API.Tools.Http
{
    public interface IHttpUploadService
    {
        Uri SendContent(
            IDataWithSize data,
            bool compressWhenSending = false,
            bool forcePutMethodOnFirstChunk = false,
            bool ignoreLocationHeaderForNextChunk = false,
            long offset = 0);
        /// <summary>
        /// Size of each uploaded chunk, settable before sending.
        /// </summary>
        int ChunkSize { get; set; }
    }
}
