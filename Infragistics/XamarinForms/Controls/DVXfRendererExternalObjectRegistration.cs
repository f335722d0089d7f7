/*
 * Registers factory delegates in two ExternalObjectFactory lookup tables so that brush collections
 * and data series collections can be created on either side: one table maps each native collection
 * type to a new Xamarin.Forms counterpart, the other maps the reverse. The registrations live in
 * the static constructor, so the empty Init method exists only to force that constructor to run
 * before the tables are used.
 */
using Infragistics.Portable.Runtime;


namespace Infragistics.XamarinForms.Controls
{
    internal static class DVXfRendererExternalObjectRegistration
    {
        static DVXfRendererExternalObjectRegistration()
        {
            // register for markup
            ExternalObjectFactory.NativeToXfTable.Add(typeof(Infragistics.Controls.BrushCollection), ctx =>
            {
                return new Infragistics.XamarinForms.BrushCollection();
            });

            ExternalObjectFactory.XFToNativeTable.Add(typeof(Infragistics.XamarinForms.BrushCollection), c =>
            {
                return new Infragistics.Controls.BrushCollection();
            });


            ExternalObjectFactory.NativeToXfTable.Add(typeof(Infragistics.Controls.DataSeriesCollection), ctx =>
            {
                return new Infragistics.XamarinForms.Controls.DataSeriesCollection();
            });

            ExternalObjectFactory.XFToNativeTable.Add(typeof(Infragistics.XamarinForms.Controls.DataSeriesCollection), c =>
            {
                return new Infragistics.Controls.DataSeriesCollection();
            });
        }
        /// <summary>
        /// Touching any static member runs the static constructor once, so calling this repeatedly
        /// does not register the entries again.
        /// </summary>
        internal static void Init()
        {
            /* just call this to make sure the class initializer runs along with collection registrations */
        }
    }
}
