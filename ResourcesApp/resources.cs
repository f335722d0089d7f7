/*
 * Opens a window whose background is an image embedded in the assembly.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

namespace ResourcesApp
{
    internal class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// The image is looked up as an embedded resource under this type's namespace.
        /// </summary>
        public Form1() => BackgroundImage = new Bitmap(this.GetType(), "Azul.jpg");
    }

    class App
    {
        static void Main() => Application.Run(new Form1());
    }
}
