/*
 * Describes a stored avatar image by its content hash, optionally with pixel dimensions and a face
 * rectangle; the private constructors force callers through two factory methods that both reject a
 * missing hash.
 */
using System;

namespace TelnoVik.Talk.Platform.Users.Domain
{
    public class AvatarInfo
    {
        private AvatarInfo(string contentHash, int width, int height, FaceRectangle face)
        {
            ContentHash = contentHash;
            Face = face;
            Width = width;
            Height = height;
        }

        private AvatarInfo(string contentHash)
        {
            ContentHash = contentHash;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public string ContentHash { get; private set; }
        public FaceRectangle Face { get; private set; }

        /// <summary>
        /// The weight argument becomes Width; a null or empty hash throws ArgumentNullException,
        /// even when the hash is an empty string rather than null.
        /// </summary>
        public static AvatarInfo Create(string contentHash, int weight, int height, FaceRectangle face)
        {
            if (string.IsNullOrEmpty(contentHash)) throw new ArgumentNullException(nameof(contentHash));
            return new AvatarInfo(contentHash, weight, height, face);
        }

        /// <summary>
        /// Width and Height stay 0 and Face keeps its default value.
        /// </summary>
        public static AvatarInfo CreateWithoutFaceCoordinates(string contentHash)
        {
            if (string.IsNullOrEmpty(contentHash)) throw new ArgumentNullException(nameof(contentHash));
            return new AvatarInfo(contentHash);
        }
    }
}
