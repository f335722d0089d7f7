// Stands in for Infragistics' Xamarin.Forms data chart (XamDataChart, numeric axes, scatter line series):
// bindable properties holding the chart's data; the chart hands its BindingContext to its axes and series.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://infragistics.com/Charts", "Infragistics.XamarinForms.Controls.Charts")]

namespace Infragistics.XamarinForms.Controls.Charts
{
    static class Bp
    {
        public static BindableProperty Of<TOwner, T>(string name, T defaultValue = default) =>
            BindableProperty.Create(name, typeof(T), typeof(TOwner), defaultValue);
    }

    public class SeriesCollection : ObservableCollection<Series>
    {
    }

    public class AxisCollection : ObservableCollection<Axis>
    {
    }

    public class SeriesViewer : View
    {
        public SeriesViewer()
        {
            Series.CollectionChanged += (s, e) => PassBindingContext(e.NewItems);
        }

        public SeriesCollection Series { get; } = new SeriesCollection();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext(Series);
        }

        protected void PassBindingContext(IEnumerable items)
        {
            if (items != null)
                foreach (BindableObject item in items)
                    SetInheritedBindingContext(item, BindingContext);
        }
    }

    /// <summary>
    /// Holds axes and series but draws nothing. Infragistics' XamDataChart plots each series
    /// against its axes on screen.
    /// </summary>
    public class XamDataChart : SeriesViewer
    {
        public XamDataChart()
        {
            Axes.CollectionChanged += (s, e) => PassBindingContext(e.NewItems);
        }

        public AxisCollection Axes { get; } = new AxisCollection();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            PassBindingContext(Axes);
        }
    }

    public abstract class Axis : BindableObject
    {
        public static readonly BindableProperty StrokeProperty = Bp.Of<Axis, Brush>(nameof(Stroke));
        public static readonly BindableProperty TitleTextColorProperty = Bp.Of<Axis, Brush>(nameof(TitleTextColor));
        public static readonly BindableProperty TitleProperty = Bp.Of<Axis, string>(nameof(Title));
        public static readonly BindableProperty CrossingAxisProperty = Bp.Of<Axis, Axis>(nameof(CrossingAxis));
        public static readonly BindableProperty CrossingValueProperty = Bp.Of<Axis, object>(nameof(CrossingValue));

        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public Brush TitleTextColor { get => (Brush)GetValue(TitleTextColorProperty); set => SetValue(TitleTextColorProperty, value); }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Axis CrossingAxis { get => (Axis)GetValue(CrossingAxisProperty); set => SetValue(CrossingAxisProperty, value); }
        public object CrossingValue { get => GetValue(CrossingValueProperty); set => SetValue(CrossingValueProperty, value); }
    }

    // NaN: not set, the range and interval follow the data.
    public abstract class NumericAxisBase : Axis
    {
        public static readonly BindableProperty MinimumValueProperty = Bp.Of<NumericAxisBase, double>(nameof(MinimumValue), double.NaN);
        public static readonly BindableProperty MaximumValueProperty = Bp.Of<NumericAxisBase, double>(nameof(MaximumValue), double.NaN);
        public static readonly BindableProperty IntervalProperty = Bp.Of<NumericAxisBase, double>(nameof(Interval), double.NaN);

        public double MinimumValue { get => (double)GetValue(MinimumValueProperty); set => SetValue(MinimumValueProperty, value); }
        public double MaximumValue { get => (double)GetValue(MaximumValueProperty); set => SetValue(MaximumValueProperty, value); }
        public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }

        // Lets the page write each label of the axis (wired in XAML to OnAxisFormatLabel).
        public event EventHandler<AxisFormatLabelEventArgs> FormatLabel;
    }

    /// <summary>
    /// Neither axis class adds anything, and nothing in this stub raises the FormatLabel event they
    /// inherit, so a page's label handler never runs. The real chart asks for each label it draws.
    /// </summary>
    public class NumericXAxis : NumericAxisBase
    {
    }

    public class NumericYAxis : NumericAxisBase
    {
    }

    public class AxisFormatLabelEventArgs : EventArgs
    {
        public AxisFormatLabelEventArgs(object item) => Item = item;

        public object Item { get; }
        public string Label { get; set; }
    }

    public abstract class Series : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = Bp.Of<Series, IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty BrushProperty = Bp.Of<Series, Brush>(nameof(Brush));
        public static readonly BindableProperty ThicknessProperty = Bp.Of<Series, double>(nameof(Thickness), 1.0);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public Brush Brush { get => (Brush)GetValue(BrushProperty); set => SetValue(BrushProperty, value); }
        public double Thickness { get => (double)GetValue(ThicknessProperty); set => SetValue(ThicknessProperty, value); }
    }

    public enum MarkerType
    {
        None,
        Circle
    }

    public abstract class MarkerSeries : Series
    {
        public static readonly BindableProperty MarkerTypeProperty = Bp.Of<MarkerSeries, MarkerType>(nameof(MarkerType));
        public static readonly BindableProperty MarkerBrushProperty = Bp.Of<MarkerSeries, Brush>(nameof(MarkerBrush));
        public static readonly BindableProperty MarkerOutlineProperty = Bp.Of<MarkerSeries, Brush>(nameof(MarkerOutline));

        public MarkerType MarkerType { get => (MarkerType)GetValue(MarkerTypeProperty); set => SetValue(MarkerTypeProperty, value); }
        public Brush MarkerBrush { get => (Brush)GetValue(MarkerBrushProperty); set => SetValue(MarkerBrushProperty, value); }
        public Brush MarkerOutline { get => (Brush)GetValue(MarkerOutlineProperty); set => SetValue(MarkerOutlineProperty, value); }
    }

    public abstract class ScatterBase : MarkerSeries
    {
        public static readonly BindableProperty XAxisProperty = Bp.Of<ScatterBase, NumericXAxis>(nameof(XAxis));
        public static readonly BindableProperty YAxisProperty = Bp.Of<ScatterBase, NumericYAxis>(nameof(YAxis));
        public static readonly BindableProperty XMemberPathProperty = Bp.Of<ScatterBase, string>(nameof(XMemberPath));
        public static readonly BindableProperty YMemberPathProperty = Bp.Of<ScatterBase, string>(nameof(YMemberPath));

        public NumericXAxis XAxis { get => (NumericXAxis)GetValue(XAxisProperty); set => SetValue(XAxisProperty, value); }
        public NumericYAxis YAxis { get => (NumericYAxis)GetValue(YAxisProperty); set => SetValue(YAxisProperty, value); }
        public string XMemberPath { get => (string)GetValue(XMemberPathProperty); set => SetValue(XMemberPathProperty, value); }
        public string YMemberPath { get => (string)GetValue(YMemberPathProperty); set => SetValue(YMemberPathProperty, value); }
    }

    public class ScatterLineSeries : ScatterBase
    {
    }
}
