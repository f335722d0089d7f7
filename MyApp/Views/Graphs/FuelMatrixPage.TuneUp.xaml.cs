/*
 * Handles a tap that raises, or in one mode levels, the Y values of chart points, picking the
 * series from graphFocusLineComboBox and the range of cells from tuningModePicker, and mirrors
 * each new value into the Z of the matching MatrixData entry. The focus column is the X of the
 * first point in series 16, while only series 0 to 15 are ever edited. Every mode except 7 adds
 * tuneFactor and clamps the result to the maximum of the chart's second axis. After the switch,
 * WriteGraphChange is awaited once, and any exception raised along the way is reported to App
 * Center Crashes rather than escaping the async void handler.
 */
using Infragistics.XamarinForms.Controls.Charts;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MyApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views.Graphs {
    public partial class FuelMatrixPage : ContentPage {
        private async void tuneUp_Tapped(object sender, EventArgs e) {
            // Handle the tap event for tuning up the data points

            try {
                // SelectedIndex is used directly as an index into chart.Series, so the combo box
                // entries must be in the same order as the chart's series.
                int selectedIndex = graphFocusLineComboBox.SelectedIndex;

                // Get the points of the selected series from the graph
                List<ChartDataPoint> linePoints = (List<ChartDataPoint>)chart.Series[selectedIndex].ItemsSource;
                // Series 16 is read only for the X of its first point, which becomes the focus
                // column; the column-matching modes compare against it with exact double equality,
                // so the marker's X must equal a cell's X exactly.
                double focusLine = ((List<ChartDataPoint>?)chart.Series[16].ItemsSource)![0].X;
                // Axes[1] is cast to NumericYAxis, and its MaximumValue is the ceiling that every
                // increment below is clamped to.
                double axisMax = ((NumericYAxis)chart.Axes[1]).MaximumValue;
                // A fixed step of one unit per tap: with axisMax 100, a Y of 99.5 would become
                // 100.5, which is over the ceiling, so it is set to 100 instead.
                double tuneFactor = 1.0;

                // Based on the selected mode, apply the tuning logic
                switch (tuningModePicker.SelectedIndex) {
                    // Cases 0 and 6 run the same code: only the first point of the selected series
                    // whose X equals focusLine is raised, and the break after the update ends the
                    // loop.
                    case 0: // Single Cell Mode - Update just the selected cell
                    case 6: // Copy Cell
                        foreach (var point in linePoints) {
                            if (point.X == focusLine) {
                                if ((point.Y + tuneFactor) <= axisMax) {
                                    point.Y = point.Y + tuneFactor;
                                } else {
                                    point.Y = axisMax;
                                }
                                // This positional write happens before the Find, so it needs
                                // point.Index to be a valid position in MatrixData; the entry Find
                                // returns is then written too, which matters when entries are not
                                // stored at their own Index.
                                MatrixData[point.Index].Z = point.Y;
                                var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                // If no entry carries this Index, the loop ends with only the
                                // positional write done.
                                if (matchedPoint == null) {
                                    break;
                                }
                                matchedPoint.Z = Convert.ToDouble(point.Y);
                                break;
                            }
                        }
                        // Update the ItemsSource of the series to reflect changes in UI
                        chart.Series[selectedIndex].ItemsSource = linePoints;
                        break;
                    case 1: // Whole Map Mode - Update all series
                        // Every series is visited, but index 16 and above are skipped, so the
                        // focus marker series is never changed by this mode.
                        for (int i = 0; i < chart.Series.Count; i++) {
                            if (i < 16) {
                                linePoints = (List<ChartDataPoint>)chart.Series[i].ItemsSource!;
                                // Series whose ItemsSource is null are skipped; a source of any
                                // other type makes the cast above throw into the catch instead.
                                if (linePoints != null) {
                                    foreach (var point in linePoints) {
                                        if (point.Y + tuneFactor <= axisMax) {
                                            point.Y = point.Y + tuneFactor;
                                        } else {
                                            point.Y = axisMax;
                                        }
                                        // Unlike the single-cell case, both MatrixData writes here
                                        // happen only when Find succeeds.
                                        var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                        if (matchedPoint != null) {
                                            matchedPoint.Z = Convert.ToDouble(point.Y);
                                            MatrixData[point.Index].Z = point.Y;
                                        }
                                    }
                                    chart.Series[i].ItemsSource = linePoints;
                                }
                            }
                        }
                        break;
                    // The comparison is inclusive, so the focus column is raised along with every
                    // column whose X is lower, in the selected series only.
                    case 2: // Below Line Mode - Update the cells of the selected series up to the focus column
                        foreach (var point in linePoints) {
                            if (point.X <= focusLine) {
                                if ((point.Y + tuneFactor) <= axisMax) {
                                    point.Y = point.Y + tuneFactor;
                                } else {
                                    point.Y = axisMax;
                                }
                                var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                if (matchedPoint != null) {
                                    matchedPoint.Z = Convert.ToDouble(point.Y);
                                    MatrixData[point.Index].Z = point.Y;
                                }
                            }
                        }
                        // Update the ItemsSource of the series to reflect changes in UI
                        chart.Series[selectedIndex].ItemsSource = linePoints;
                        break;
                    // X >= focusLine includes the focus column itself, so this range and that of
                    // case 2 overlap on that one column.
                    case 3: // Above and On Line Mode - Update the cells of the selected series from the focus column on
                        foreach (var point in linePoints) {
                            if (point.X >= focusLine) {
                                if ((point.Y + tuneFactor) <= axisMax) {
                                    point.Y = point.Y + tuneFactor;
                                } else {
                                    point.Y = axisMax;
                                }
                                var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                if (matchedPoint != null) {
                                    matchedPoint.Z = Convert.ToDouble(point.Y);
                                    MatrixData[point.Index].Z = point.Y;
                                }
                            }
                        }
                        // Update the ItemsSource of the series to reflect changes in UI
                        chart.Series[selectedIndex].ItemsSource = linePoints;
                        break;
                    // Runs from the selected series through series 15 and raises only the focus
                    // column in each: with series 3 selected, series 3 to 15 each get one cell
                    // raised.
                    case 4: // All Below Line Mode - Update the focus column in the selected and all following series
                        for (int index = 0; index < chart.Series.Count; index++) {
                            if (index < 16 && index >= graphFocusLineComboBox.SelectedIndex) {
                                linePoints = (List<ChartDataPoint>)chart.Series[index].ItemsSource!;
                                if (linePoints != null) {
                                    foreach (var point in linePoints) {
                                        if (point.X == focusLine) {
                                            if ((point.Y + tuneFactor) <= axisMax) {
                                                point.Y = point.Y + tuneFactor;
                                            } else {
                                                point.Y = axisMax;
                                            }
                                            var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                            if (matchedPoint != null) {
                                                matchedPoint.Z = Convert.ToDouble(point.Y);
                                                MatrixData[point.Index].Z = point.Y;
                                            }
                                        }
                                    }
                                    chart.Series[index].ItemsSource = linePoints;
                                }
                            }
                        }
                        break;
                    // Runs from series 0 through the selected series inclusive, raising only the
                    // focus column in each: with series 3 selected, series 0 to 3 are changed.
                    case 5: // Same and All Above Line Mode - Update the focus column in the selected and all preceding series
                        for (int index = 0; index < chart.Series.Count; index++) {
                            if ((index < 16) && (index <= graphFocusLineComboBox.SelectedIndex)) {
                                linePoints = (List<ChartDataPoint>)chart.Series[index].ItemsSource!;
                                if (linePoints != null) {
                                    foreach (var point in linePoints) {
                                        if (point.X == focusLine) {
                                            if ((point.Y + tuneFactor) <= axisMax) {
                                                point.Y = point.Y + tuneFactor;
                                            } else {
                                                point.Y = axisMax;
                                            }
                                            var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                            if (matchedPoint != null) {
                                                matchedPoint.Z = Convert.ToDouble(point.Y);
                                                MatrixData[point.Index].Z = point.Y;
                                            }
                                        }
                                    }
                                    chart.Series[index].ItemsSource = linePoints;
                                }
                            }
                        }
                        break;
                    case 7: // Line Mode - Set every cell of all series to the value of the focus cell
                        // target counts the points ahead of the first one whose X equals
                        // focusLine; if none match, it ends at linePoints.Count and the indexer on
                        // the next line throws into the catch.
                        var target = 0;
                        foreach (var point in linePoints) {
                            if (point.X == focusLine) {
                                break;
                            }
                            ++target;
                        }
                        // The value is read before linePoints is reassigned in the loop below, so
                        // every series is set from the selected series' focus cell rather than
                        // from its own.
                        double valueTarget = linePoints[target].Y;
                        for (int index = 0; index < chart.Series.Count; index++) {
                            if (index < 16) {
                                linePoints = (List<ChartDataPoint>)chart.Series[index].ItemsSource!;
                                if (linePoints != null) {
                                    foreach (var point in linePoints) {
                                        // No clamp is applied here, since the copied value is set
                                        // as it stands on every point of series 0 to 15.
                                        point.Y = valueTarget;
                                        var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                        if (matchedPoint != null) {
                                            matchedPoint.Z = Convert.ToDouble(point.Y);
                                            MatrixData[point.Index].Z = point.Y;
                                        }
                                    }
                                    chart.Series[index].ItemsSource = linePoints;
                                }
                            }
                        }
                        break;
                    // Combines the column range of case 3 with the series range of case 4: with
                    // series 2 selected and a focus X of 5, the points with X >= 5 in series 2 to
                    // 15 are raised.
                    case 8: // Line Above Mode - Update the cells from the focus column on in the selected and all following series
                        for (int index = 0; index < chart.Series.Count; index++) {
                            if (index < 16 && index >= graphFocusLineComboBox.SelectedIndex) {
                                linePoints = (List<ChartDataPoint>)chart.Series[index].ItemsSource!;
                                if (linePoints != null) {
                                    foreach (var point in linePoints) {
                                        if (point.X >= focusLine) {
                                            if ((point.Y + tuneFactor) <= axisMax) {
                                                point.Y = point.Y + tuneFactor;
                                            } else {
                                                point.Y = axisMax;
                                            }
                                            var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                            if (matchedPoint != null) {
                                                matchedPoint.Z = Convert.ToDouble(point.Y);
                                                MatrixData[point.Index].Z = point.Y;
                                            }
                                        }
                                    }
                                    chart.Series[index].ItemsSource = linePoints;
                                }
                            }
                        }
                        break;
                    // Mirror of case 8: the columns up to and including the focus column are
                    // raised in series 0 through the selected one.
                    case 9: // Line Below Mode - Update the cells up to the focus column in the selected and all preceding series
                        for (int index = 0; index < chart.Series.Count; index++) {
                            if ((index < 16) && (index <= graphFocusLineComboBox.SelectedIndex)) {
                                linePoints = (List<ChartDataPoint>)chart.Series[index].ItemsSource!;
                                if (linePoints != null) {
                                    foreach (var point in linePoints) {
                                        if (point.X <= focusLine) {
                                            if ((point.Y + tuneFactor) <= axisMax) {
                                                point.Y = point.Y + tuneFactor;
                                            } else {
                                                point.Y = axisMax;
                                            }
                                            var matchedPoint = MatrixData.Find(pp => pp.Index == point.Index);
                                            if (matchedPoint != null) {
                                                matchedPoint.Z = Convert.ToDouble(point.Y);
                                                MatrixData[point.Index].Z = point.Y;
                                            }
                                        }
                                    }
                                    chart.Series[index].ItemsSource = linePoints;
                                }
                            }
                        }
                        break;
                }

                // Awaited after the switch, so it runs once per tap whatever the mode, including a
                // picker index outside 0 to 9, which changes no points but still reaches this
                // call.
                await WriteGraphChange();
            } catch (Exception exc) {
                // Exceptions from the casts, the indexers or WriteGraphChange are reported here
                // and not rethrown, so a tap that fails partway may leave some points and
                // MatrixData entries already updated.
                Crashes.TrackError(exc);
            }
        }
    }
}
