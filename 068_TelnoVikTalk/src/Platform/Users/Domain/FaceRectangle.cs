namespace TelnoVik.Talk.Platform.Users.Domain
{
    /// <summary>Where the face is on an avatar picture, in pixels.</summary>
    public class FaceRectangle
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
