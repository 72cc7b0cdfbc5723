using System.Drawing;

namespace ZallaZo.Properties
{
    // Hand-written in place of the designer's Resources class: returns the embedded placeholder PNGs.
    class Resources
    {
        private static Bitmap load(string name)
        {
            // The stream name is the bare name plus ".png", and every property read builds a new
            // Bitmap.
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(name + ".png"));
        }

        public static Bitmap red_circle_th { get { return load("red_circle_th"); } }

        public static Bitmap green_circle_th { get { return load("green_circle_th"); } }
    }
}
