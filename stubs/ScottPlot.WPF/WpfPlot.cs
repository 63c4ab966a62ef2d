// Stand-in for ScottPlot.WPF, which the package registry does not serve. It holds a real
// ScottPlot.Plot from the ScottPlot package and shows it as an image; only the members that
// BrateMex calls are here.
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ScottPlot.WPF
{
    /// <summary>
    /// WPF element that shows Plot. Refresh renders it at the element's current size, and a
    /// resize renders it again.
    /// </summary>
    public class WpfPlot : FrameworkElement
    {
        public Plot Plot { get; } = new Plot();

        private BitmapSource? imagen;

        public WpfPlot()
        {
            // Refresh can come before layout, when the size is still 0: the first size change
            // draws it then.
            SizeChanged += (s, e) => Refresh();
        }

        public void Refresh()
        {
            int ancho = (int)ActualWidth;
            int alto = (int)ActualHeight;
            if (ancho < 1 || alto < 1) return;

            byte[] png = Plot.GetImageBytes(ancho, alto, ImageFormat.Png);
            imagen = BitmapFrame.Create(new MemoryStream(png), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (imagen != null) dc.DrawImage(imagen, new Rect(RenderSize));
        }
    }
}
