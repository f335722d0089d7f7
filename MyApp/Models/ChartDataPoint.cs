using System;
using System.ComponentModel;

namespace MyApp.Models
{
    /// <summary>
    /// Represents a chart data point.
    /// </summary>
    public class ChartDataPoint : INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the ChartDataPoint class.
        /// </summary>
        public ChartDataPoint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartDataPoint class.
        /// </summary>
        public ChartDataPoint(double x, double y)
        {
            // No handler can be subscribed during construction, so these assignments raise no
            // events. Index keeps its default of 0.
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Initializes a new instance of the ChartDataPoint class.
        /// </summary>
        public ChartDataPoint(double x, double y, int index)
        {
            this.X = x;
            this.Y = y;
            this.Index = index;
        }

        /// <summary>
        /// Gets the X value of the data point.
        /// </summary>
        public double _X { get; set; }

        /// <summary>
        /// Gets the X value of the data point.
        /// </summary>
        public double X
        {
            // Writing _X directly changes X without raising PropertyChanged.
            get { return _X; }
            set
            {
                // Raises PropertyChanged only when the value actually changes. Since NaN never
                // equals itself, assigning NaN raises the event every time, even when X is already
                // NaN.
                if (X != value)
                {
                    _X = value;
                    // The name passed must match the property name exactly for listeners to react.
                    NotifyPropertyChanged("X");
                }
            }
        }

        /// <summary>
        /// Gets the Y value of the data point.
        /// </summary>
        public double _Y { get; set; }

        /// <summary>
        /// Gets the Y value of the data point.
        /// </summary>
        public double Y
        {
            get { return _Y; }
            set
            {
                if (Y != value)
                {
                    _Y = value;
                    NotifyPropertyChanged("Y");
                }
            }
        }

        /// <summary>
        /// Gets the index of the data point.
        /// </summary>
        public int _Index { get; set; }

        /// <summary>
        /// Gets the index of the data point.
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set
            {
                if (Index != value)
                {
                    _Index = value;
                    NotifyPropertyChanged("Index");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            // PropertyChanged is null while nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
