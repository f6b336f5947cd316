/*
 * Drives the running viewer through reflection on its private controls to check the far-field
 * transformation, display modes, units, smoothing, view panes and context menus, and also runs
 * pure numerical checks of the FFT low-pass and the far-field library. The Session fixture is
 * built once for the class: it creates a project, adds an S11 scan and a fixed-frequency scan,
 * runs the measurement and waits until a result shows. Each test's constructor then resets the
 * toolbar to transformation index 0 and near-field mode. Reads and writes of controls go through
 * Session.Ui, while actions that raise a modal dialog are posted with BeginInvoke so that the test
 * thread stays free to answer the dialog through ProgramHarness.Click.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Shared;
using Shared.FarField;
using Shared.FFT;
using Shared.Utils;
using SharedControls;
using SharedControls.Controls;
using SharedControls.Forms;
using Xunit;

namespace RFViewer.Tests
{
    /// <summary>
    /// Far field, display modes, units, smoothing and the view panes, on one program whose project
    /// holds an S11 scan and a fixed-frequency RF scan with one result. Each test sets the toolbar
    /// state it needs.
    /// </summary>
    public class ViewTests : IClassFixture<ViewTests.Session>
    {
        /// <summary>
        /// One session is shared by every test in the class, so any state a test changes (units,
        /// tabs, scale mode) carries into the next test unless that test puts it back.
        /// </summary>
        private readonly Session _s;

        public ViewTests(Session session)
        {
            _s = session;
            // Runs before every test. Because the program is reused and the tests run in any
            // order, the transformation index and the near-field mode are set to one known state
            // each time, and Transformation waits for the far field to be ready.
            _s.Transformation(0);
            _s.Mode("NearField_toolStripButton");
        }

        [Fact]
        public void FarFieldTransformation_RecomputesTheRows_ShowsProgressAndUnlocksTheMenus()
        {
            // Held by reference so the assertions below read these values after the transformation
            // has rewritten them. pwTrp keeps the plane-wave TRP from before the change.
            RFSScanValues values = _s.Scan.ScanResults[0].RFScanValues;
            double pwTrp = values.TRP;
            ToolStripComboBox combo = Field<ToolStripComboBox>(_s.Main, "FarFieldTransformation_toolStripComboBox");

            // Posted rather than run in place, so the test thread can watch the busy state while
            // the transformation runs.
            _s.Main.BeginInvoke(new Action(() => combo.SelectedIndex = 1));
            // First waits for the busy state to appear: the status text is set and the combo is
            // disabled.
            Until(() => _s.Status() != "" && !_s.Ui(() => combo.Enabled));
            // Then waits up to two minutes for the status to clear, the combo to be enabled again
            // and the project to report no transformation in progress.
            Until(() => _s.Status() == "" && _s.Ui(() => combo.Enabled && _s.Project.FarFieldTransformationTypeInProgressCount == 0), 120000);

            Assert.Equal(FarField.TransformationType.SpatialResolution, _s.Scan.FarFieldTransformationType);
            Assert.NotEqual(pwTrp, values.TRP);
            // Reads sub-items 2 to 7 of the first result row. The expected order is antenna
            // efficiency, radiation efficiency, gain, realized gain, TRP and EIRP, each formatted
            // to two decimals.
            string[] row = _s.Ui(() => _s.List.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(2).Take(6).Select(i => i.Text).ToArray());
            double[] expected = { values.AntennaEfficiency, values.RadiationEfficiency, values.Gain, values.RealizedGain, values.TRP, values.EIRP };
            Assert.Equal(expected.Select(v => v.ToString("0.00")), row);
            Assert.True(_s.Ui(() => Field<ToolStripItem>(_s.Main, "ScanSettings_ToolStripMenuItem").Enabled));
        }

        [Fact]
        public void DisplayModeButtons_SwitchTheScanView()
        {
            // Each tuple gives a toolbar button, the display mode it must set and the page it must
            // select in the top-left tab control. Near field comes last, so the loop ends in the
            // state the constructor sets.
            var modes = new[] { ("FarFieldLinear_toolStripButton", RFScanForm.DisplayMode.FarFieldLinear, "LinearCombined3D_tabPage"),
                ("FarFieldCircular_toolStripButton", RFScanForm.DisplayMode.FarFieldCircular, "CircularCombined3D_tabPage"),
                ("NearField_toolStripButton", RFScanForm.DisplayMode.NearField, "HxAmplitude3D_tabPage") };
            foreach (var (button, mode, page) in modes)
            {
                _s.Mode(button);
                Assert.Equal(mode, _s.Ui(() => _s.View.RFDisplayMode));
                Assert.Same(Field<TabPage>(_s.View, page), _s.Ui(() => Field<TabControl>(_s.View, "TopLeft_tabControl").SelectedTab));
                // The active mode button is marked by a dark orange background.
                Assert.Equal(Color.DarkOrange, _s.Ui(() => Field<ToolStripItem>(_s.Main, button).BackColor));
            }
        }

        [Fact]
        public void UnitsAmPerMetre_ConvertEveryProbeOfTheMapsAndTheLegend()
        {
            ToolStripComboBox units = Field<ToolStripComboBox>(_s.Main, "Unit_toolStripComboBox");
            RFScanView3D map = Field<RFScanView3D>(_s.View, "HxAmplitude_rfScanView3D");
            // Snapshot taken in dBuA/m, the unit this test puts back at its end.
            double[] dBuAm = _s.Ui(() => map.Data1.Values.ToArray());

            _s.Ui(() => units.SelectedIndex = (int)DisplayUnits.Units.A_m);
            double[] am = _s.Ui(() => map.Data1.Values.ToArray());
            Assert.Equal(DisplayUnits.Units.A_m, _s.Ui(() => map.LegendUnits));
            // dBuA/m converts to A/m as 10^((v - 120) / 20). For example, 120 dBuA/m gives 1 A/m
            // and 100 dBuA/m gives 0.1 A/m.
            Assert.Equal(dBuAm.Select(v => Math.Pow(10, (v - 120) / 20)), am, new Close(1e-9));
            // The legend maximum is the same conversion of the largest probe value, checked to 9
            // decimal places.
            Assert.Equal(Math.Pow(10, (dBuAm.Max() - 120) / 20), _s.Ui(() => map.MaxDataValue), 9);

            // Switching back must give the original dBuA/m values, which leaves the map as the
            // other tests expect it.
            _s.Ui(() => units.SelectedIndex = (int)DisplayUnits.Units.dBuAm);
            Assert.Equal(dBuAm, _s.Ui(() => map.Data1.Values.ToArray()), new Close(1e-9));
            Assert.Equal(DisplayUnits.Units.dBuAm, _s.Ui(() => map.LegendUnits));
        }

        [Fact]
        public void Smoothing_CancelKeepsTheSetting_YesSmoothsTheNearFieldMap()
        {
            // With this preference off, a smoothing change raises the confirmation box that the
            // steps below answer.
            ApplicationPreferences.Set("Always refresh Far-Field when smoothing change.", false);
            ToolStripComboBox smoothing = Field<ToolStripComboBox>(_s.Main, "Smoothing_toolStripComboBox");
            RFScanView3D map = Field<RFScanView3D>(_s.View, "HxAmplitude_rfScanView3D");
            double[] off = _s.Ui(() => map.Data1.Values.ToArray());

            // Posted, so the confirmation box can be found and answered from the test thread.
            _s.Main.BeginInvoke(new Action(() => smoothing.SelectedIndex = 1));
            ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ConfirmMessageBoxForm>().FirstOrDefault(f => f.Visible));
            ProgramHarness.Click("Cancel");
            // Cancel returns the combo to index 0, and the filter frequency stays at 64, the
            // unsmoothed value.
            Until(() => _s.Ui(() => smoothing.SelectedIndex) == 0);
            Assert.Equal(64, _s.Scan.AmplitudeFFTFilterFreq);

            // Second attempt, answered Yes. The filter frequency drops to 48 and the far field is
            // recomputed, so the wait also covers the status clearing and the far-field results.
            _s.Main.BeginInvoke(new Action(() => smoothing.SelectedIndex = 1));
            ProgramHarness.Click("Yes");
            Until(() => _s.Scan.AmplitudeFFTFilterFreq == 48 && _s.Status() == "" && _s.Scan.ScanResults[0].RFScanValues.ScanResults.FarFieldResultsReady());
            Assert.Equal(48, _s.Scan.AmplitudeFFTFilterFreq);
            // NotEqual over the sequence passes if at least one probe moved by more than the 1e-6
            // relative tolerance.
            Assert.NotEqual(off, _s.Ui(() => map.Data1.Values.ToArray()), new Close(1e-6));

            // Turning smoothing off and answering No still sets the frequency back to 64. The map
            // must then match its unsmoothed snapshot.
            _s.Main.BeginInvoke(new Action(() => smoothing.SelectedIndex = 0));
            ProgramHarness.Click("No");
            Until(() => _s.Scan.AmplitudeFFTFilterFreq == 64);
            Assert.Equal(off, _s.Ui(() => map.Data1.Values.ToArray()), new Close(1e-9));
        }

        /// <summary>
        /// The map smoothing keeps the first 49 (smoothing on) or 65 (off) pairs of the filter's
        /// distance-sorted list, which are exactly the DFT bins with u² + v² ≤ 29 or ≤ 40.
        /// </summary>
        [Theory]
        [InlineData(TwoD_FFT.SmoothingMaxFrequencyIndex, 29)]
        [InlineData(TwoD_FFT.DefaultMaxFrequencyIndex, 40)]
        public void Smoothing_IsTheExactLowPassOfTheMap(int frequencyIndex, int r2)
        {
            // The RF scanner's 24 x 16 grid in dBuA/m, peaking at row 5, column 9.
            const int rows = 16, columns = 24, n = 32;
            // Each value is 120 + 20·log10(1 / (d² + 4)), where d is the distance from row 5,
            // column 9. For example, the peak k = 5·24 + 9 = 129 gives 120 + 20·log10(0.25) ≈
            // 107.96.
            double[] map = Enumerable.Range(0, rows * columns).Select(k => 20 * Math.Log10(1 / (Math.Pow(k / columns - 5, 2) + Math.Pow(k % columns - 9, 2) + 4)) + 120).ToArray();

            // The exact low-pass: the map padded with its minimum into 32 x 32 as the filter pads
            // it, circularly convolved with the inverse DFT of the kept bins.
            double[,] padded = new double[n, n], kernel = new double[n, n];
            // A single pass over the 32 x 32 square fills both the padded map and the kernel.
            for (int y = 0; y < n; y++)
            {
                for (int x = 0; x < n; x++)
                {
                    // These offsets centre the 16 x 24 map in the square: (32 - 16) / 2 = 8 rows
                    // above it and (32 - 24) / 2 = 4 columns to its left.
                    int r = y - (n - rows) / 2, c = x - (n - columns) / 2;
                    // Cells outside the map take the map's minimum.
                    padded[y, x] = r >= 0 && r < rows && c >= 0 && c < columns ? map[r * columns + c] : map.Min();
                    // u and v span ±6, which covers every kept bin: 6² = 36 fits within 40, while
                    // 7² = 49 exceeds both radii.
                    for (int v = -6; v <= 6; v++)
                    {
                        for (int u = -6; u <= 6; u++)
                        {
                            // The kept set is symmetric under (u, v) → (-u, -v), so the sines
                            // cancel and a sum of cosines gives the real kernel. Dividing by n² is
                            // the inverse DFT's scale.
                            kernel[y, x] += u * u + v * v <= r2 ? Math.Cos(2 * Math.PI * (v * y + u * x) / n) / (n * n) : 0;
                        }
                    }
                }
            }
            // Output pixel k sits at padded row k / columns + 8 and padded column k % columns + 4.
            // It sums every padded pixel m times the kernel at their circular offset, and n is
            // added before % n so the indices stay non-negative.
            double[] exact = Enumerable.Range(0, rows * columns).Select(k => Enumerable.Range(0, n * n)
                .Sum(m => padded[m / n, m % n] * kernel[(k / columns + (n - rows) / 2 - m / n + n) % n, (k % columns + (n - columns) / 2 - m % n + n) % n])).ToArray();

            // The filter overwrites map in place through ref, so map now holds the filter's output
            // for the comparison.
            new TwoD_FFT(frequencyIndex).LowPassFilter(ref map, rows, columns);
            Assert.Equal(exact, map, new Close(1e-9));
        }

        [Fact]
        public void ViewPanes_TabChangeFillsTheMap_CaptionDoubleClickMaximisesAndRestores()
        {
            TabControl topLeft = Field<TabControl>(_s.View, "TopLeft_tabControl");
            // Index 1 shows the 2D map. Its data must be the very same array object as the scan's
            // adjusted Hx amplitude in display units.
            _s.Ui(() => topLeft.SelectedIndex = 1);
            Assert.Same(_s.Scan.ScanResults[0].RFScanValues.ScanResults.AdjustedAmplitudeDataHx_Units, _s.Ui(() => Field<RFScanView>(_s.View, "HxAmplitude_rfScanView").Data));

            SplitContainer rows = Field<SplitContainer>(_s.View, "H_splitContainer"), top = Field<SplitContainer>(_s.View, "VTop_splitContainer");
            // A double-click on the top-left caption collapses the bottom row and the top-right
            // pane, leaving only the top-left pane; a second double-click restores both.
            DoubleClick(Field<Control>(_s.View, "TopLeftCaption_panel"));
            Assert.True(_s.Ui(() => rows.Panel2Collapsed && top.Panel2Collapsed && !rows.Panel1Collapsed));
            DoubleClick(Field<Control>(_s.View, "TopLeftCaption_panel"));
            Assert.False(_s.Ui(() => rows.Panel2Collapsed || top.Panel2Collapsed));

            SplitContainer s11 = Field<SplitContainer>(_s.S11View, "S11_splitContainer");
            // In the S11 view, a double-click on the phase panel collapses Panel1 of the splitter;
            // a second double-click shows both panels again.
            DoubleClick(Field<Control>(_s.S11View, "S11Phase_panel"));
            Assert.True(_s.Ui(() => s11.Panel1Collapsed));
            DoubleClick(Field<Control>(_s.S11View, "S11Phase_panel"));
            Assert.False(_s.Ui(() => s11.Panel1Collapsed || s11.Panel2Collapsed));
            // Puts the tab back at index 0 for the tests that follow.
            _s.Ui(() => topLeft.SelectedIndex = 0);
        }

        [Fact]
        public void MapMenu_DefineCutsTrackBarMovesTheCut_PropertiesSetAManualScale()
        {
            // Far-field linear mode is needed for the 3D far-field view and its cut menu.
            _s.Mode("FarFieldLinear_toolStripButton");
            ContextMenuStrip menu = Field<ContextMenuStrip>(_s.View, "ScanView_contextMenuStrip");
            RFScanView3D farField = Field<RFScanView3D>(_s.View, "FarField_rfScanView3D");
            // RightClick returns the items offered before it clicks one. The 3D far-field view
            // offers three items here, while the 2D map below offers two.
            Assert.Equal(new[] { "Reset Position", "Copy Image", "Define Cuts..." }, _s.RightClick(farField, menu, "Define Cuts..."));
            FarFieldCutsAngleForm cuts = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<FarFieldCutsAngleForm>().FirstOrDefault(f => f.Visible));
            DaqScanResults results = _s.Scan.ScanResults[0].RFScanValues.ScanResults;
            _s.Ui(() =>
            {
                // Setting Value does not raise the Scroll event, so OnScroll is invoked by
                // reflection to run the handler as a user drag would.
                cuts.FirstCutAngle_trackBar.Value = 30;
                Invoke(cuts.FirstCutAngle_trackBar, "OnScroll", EventArgs.Empty);
                cuts.Hide();
            });
            Assert.Equal(30, results.Cut1Index);
            Assert.Equal(30, _s.Ui(() => farField.FirstCutAngleIndex));
            // The bi-section chart caption must begin with the phi coordinate at index 30, to two
            // decimals.
            Assert.StartsWith("Bi-section " + results.PhiCoordinate.Values[30].ToString("0.00"), _s.Ui(() => Field<ChartView>(_s.View, "FarField00_chartView").Caption));

            _s.Mode("NearField_toolStripButton");
            RFScanView map = Field<RFScanView>(_s.View, "HxAmplitude_rfScanView");
            _s.Ui(() => Field<TabControl>(_s.View, "TopLeft_tabControl").SelectedIndex = 1);
            Assert.Equal(new[] { "Copy Image", "Properties..." }, _s.RightClick(map, menu, "Properties..."));
            ChartViewPropertiesForm properties = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<ChartViewPropertiesForm>().FirstOrDefault(f => f.Visible));
            // Switches off both automatic scales and asks for a manual range of 10 to 60.
            _s.Ui(() => { properties.Auto = false; properties.XyAuto = false; properties.MinValue = 10; properties.MaxValue = 60; });
            ProgramHarness.Click("OK");
            // Polls until the OK has taken effect and the view reports manual scaling.
            Until(() => _s.Ui(() => map.TheViewScaleMode) == RFScanView.ViewScaleMode.Manual);
            Assert.Equal((10.0, 60.0), _s.Ui(() => (map.ManualScalMinValue, map.ManualScalMaxValue)));
            _s.Ui(() =>
            {
                // Restores automatic scaling and tab 0, so later tests see the default map.
                map.TheViewScaleMode = RFScanView.ViewScaleMode.Auto;
                Field<TabControl>(_s.View, "TopLeft_tabControl").SelectedIndex = 0;
            });
        }

        [Fact]
        public void MapMenu_DefineCutsClosesWithItsProject()
        {
            TreeView tree = _s.Project.ProjectTreeView;
            _s.Ui(() =>
            {
                // Selects the fixture scan's node under the root and copies that scan.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => ((TreeViewNodeTag)n.Tag).NodeScan == _s.Scan);
                _s.Project.CopyScan();
                // The new project becomes the active MDI child, which the next line reads.
                Field<ToolStripItem>(_s.Main, "NewProject_ToolStripMenuItem").PerformClick();
            });
            ProjectForm project = _s.Ui(() => (ProjectForm)_s.Main.ActiveMdiChild);
            _s.Ui(() =>
            {
                project.ProjectTreeView.SelectedNode = project.ProjectTreeView.Nodes[0];
                // Pastes under the new project's root. The pasted scan's node is left selected,
                // and the next line reads its form from that node.
                project.Paste();
            });
            RFScanForm view = _s.Ui(() => (RFScanForm)((TreeViewNodeTag)project.ProjectTreeView.SelectedNode.Tag).NodeForm);
            // The pasted scan needs results, with no transformation in progress, before its
            // far-field menu can be used; the wait is up to two minutes.
            Until(() => _s.Ui(() => view.HasResults && project.FarFieldTransformationTypeInProgressCount == 0), 120000);
            _s.Mode("FarFieldLinear_toolStripButton");
            _s.RightClick(Field<RFScanView3D>(view, "FarField_rfScanView3D"), Field<ContextMenuStrip>(view, "ScanView_contextMenuStrip"), "Define Cuts...");
            FarFieldCutsAngleForm cuts = ProgramHarness.WaitFor(() => ProgramHarness.OpenForms.OfType<FarFieldCutsAngleForm>().FirstOrDefault(f => f.Visible));

            // Posted because closing asks a question, which is answered No so the project closes.
            _s.Main.BeginInvoke(new Action(Field<ToolStripItem>(_s.Main, "CloseProject_ToolStripMenuItem").PerformClick));
            ProgramHarness.Click("No");
            Until(() => _s.Ui(() => !_s.Main.MdiChildren.Contains(project)));
            // The cuts form opened for that project must be gone with it.
            Assert.DoesNotContain(cuts, ProgramHarness.OpenForms);
        }

        [Fact]
        public void ChartMenu_DragZoomsAndResetZoomRestores()
        {
            _s.Mode("FarFieldLinear_toolStripButton");
            ChartView chart = Field<ChartView>(_s.View, "FarField_chartView");
            // Reads the four private zoom bounds of the chart.
            float[] Zoom() => _s.Ui(() => new[] { "_xZoomMin", "_xZoomMax", "_yZoomMin", "_yZoomMax" }.Select(n => Field<float>(chart, n)).ToArray());
            float[] full = Zoom();
            // Presses at a third of the plot and releases at 1/to of it: Drag(3) is a plain click.
            void Drag(int to) => _s.Ui(() =>
            {
                // Repaints first, so the private plot area is read after the chart has drawn.
                chart.Refresh();
                Rectangle area = Field<Rectangle>(chart, "_chartPlotArea");
                // The press is at one third of the plot area. Drag(2) releases at one half, so the
                // zoom box runs from 1/3 to 1/2 on each axis.
                Invoke(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, area.Left + area.Width / 3, area.Top + area.Height / 3, 0));
                Invoke(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, area.Left + area.Width / to, area.Top + area.Height / to, 0));
            });
            Drag(2);
            float[] zoomed = Zoom();
            // The zoom box must narrow both axes, raising each minimum and lowering each maximum.
            Assert.True(zoomed[0] > full[0] && zoomed[1] < full[1] && zoomed[2] > full[2] && zoomed[3] < full[3]);

            // Once zoomed, the menu offers Reset Zoom, and clicking it must bring back the full
            // bounds.
            Assert.Equal(new[] { "Reset Zoom", "Copy Image" }, _s.RightClick(chart, chart.ContextMenuStrip, "Reset Zoom"));
            Assert.Equal(full, Zoom());
            // A click, pressed and released at one point, spans no zoom box.
            Drag(3);
            Assert.Equal(full, Zoom());
            // At full zoom, Reset Zoom is no longer available.
            Assert.Equal(new[] { "Copy Image" }, _s.RightClick(chart, chart.ContextMenuStrip));
        }

        [Theory]
        [InlineData(FarField.TransformationType.PlaneWave)]
        [InlineData(FarField.TransformationType.SpatialResolution)]
        public void FarField_OfAPointSymmetricSource_IsTheSameAtThetaAndMinusTheta(FarField.TransformationType type)
        {
            double[] di = Transform(type);
            // Index n is row·91 + column on the 81 x 91 grid, and its mirror is row 80 - row in
            // the same column. For example, n = 91 (row 1, column 0) pairs with 79·91 = 7189.
            double asymmetry = Enumerable.Range(0, 81 * 91).Max(n => Math.Abs(di[n] - di[(80 - n / 91) * 91 + n % 91]));
            Assert.InRange(asymmetry, 0, 0.05);
        }

        [Fact]
        public void PlaneWaveAndSourceReconstruction_GiveDifferentFarFields()
        {
            double[] pw = Transform(FarField.TransformationType.PlaneWave), srm = Transform(FarField.TransformationType.SpatialResolution);
            // Somewhere on the grid the two methods must differ by more than 0.5.
            Assert.True(pw.Zip(srm, (a, b) => Math.Abs(a - b)).Max() > 0.5);
        }

        [Theory]
        [InlineData(FarField.TransformationType.PlaneWave)]
        [InlineData(FarField.TransformationType.SpatialResolution)]
        public void FarFieldParameters_CountTheReflectedPowerOnce(FarField.TransformationType type)
        {
            double gain = 0, realizedGain = 0, eirp = 0, antenna = 0, radiation = 0;
            // A uniform directivity of 3 over the whole 81 x 91 grid.
            ValuesArray di = new ValuesArray { Values = Enumerable.Repeat(3.0, 81 * 91).ToArray() };
            Assert.True(FarField.GetFarFieldParameters(type, 1, 81, 91, 0, -10, -3, in di, ref gain, ref realizedGain, ref eirp, ref antenna, ref radiation));
            // S11 of -10 dB reflects a tenth of the input power.
            Assert.Equal(1 / 0.9, radiation / antenna, 4);
            // Gain is the directivity of 3 plus the radiation efficiency in dB. For example, an
            // efficiency of 0.5 would give 3 - 3.01 ≈ -0.01.
            Assert.Equal(3 + 10 * Math.Log10(radiation), gain, 4);
        }

        /// <summary>
        /// Static cache keyed by method, so each transform is computed once per run and shared by
        /// every test that asks for it.
        /// </summary>
        private static readonly Dictionary<FarField.TransformationType, double[]> Transforms = new Dictionary<FarField.TransformationType, double[]>();

        /// <summary>
        /// Directivity over the 81 x 91 theta/phi grid of a source at the centre of the RF scanner's
        /// 24 x 16 grid: Hx only, in phase, falling off with the distance.
        /// </summary>
        private static double[] Transform(FarField.TransformationType type)
        {
            // Computes only on the first request for this method.
            if (!Transforms.ContainsKey(type))
            {
                Scanner scanner = new Scanner(Scanner.ScannerType.RFScanner);
                int columns = scanner.Columns, rows = scanner.Rows;
                ValuesArray hx = new ValuesArray { Values = new double[rows * columns] }, zero = new ValuesArray { Values = new double[rows * columns] };
                for (int r = 0; r < rows; r++)
                {
                    for (int c = 0; c < columns; c++)
                    {
                        // Coordinates relative to the grid centre. For example, with 24 columns
                        // the centre lies at column 11.5, between the two middle probes.
                        double x = (c - (columns - 1) / 2.0) * scanner.XSpacing, y = (r - (rows - 1) / 2.0) * scanner.YSpacing;
                        // 1 / (r² + 625) falls off with distance from the centre and stays finite
                        // at r = 0.
                        hx.Values[r * columns + c] = 1 / (x * x + y * y + 625);
                    }
                }
                // OpenSession fills in the handle that the later calls use.
                long handle = 0;
                ValuesArray di = new ValuesArray(), a = new ValuesArray(), b = new ValuesArray(), c2 = new ValuesArray(), d = new ValuesArray(), e = new ValuesArray(),
                    g = new ValuesArray(), h = new ValuesArray(), theta = new ValuesArray(), phi = new ValuesArray();
                double trp = 0;
                Assert.True(FarField.OpenSession(type, ref handle));
                Assert.True(FarField.SetSessionInfo(type, handle, (ushort)columns, (ushort)rows, scanner.XSpacing, scanner.YSpacing, scanner.Separation));
                // Only Hx carries data; the other three near-field inputs are all zero, at a
                // frequency of 2.45 GHz.
                Assert.True(FarField.SetNearField(type, handle, 2450000000, in hx, in zero, in zero, in zero));
                // Asks for an 81 x 91 output grid. Only the directivity di is kept; the other
                // outputs are ignored.
                Assert.True(FarField.GetFarField(type, handle, 81, 91, ref di, ref a, ref b, ref c2, ref d, ref e, ref g, ref h, ref theta, ref phi, ref trp));
                FarField.CloseSession(type, ref handle);
                Transforms[type] = di.Values;
            }
            return Transforms[type];
        }

        private void DoubleClick(Control control)
        {
            // Simulates a left double-click at (5, 5), with a click count of 2.
            _s.Ui(() => Invoke(control, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0)));
        }

        private static void Invoke(object target, string method, EventArgs e)
        {
            // Looks up the non-public instance method whose single parameter is exactly e's
            // runtime type, so a MouseEventArgs finds OnMouseDown(MouseEventArgs).
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(target, new object[] { e });
        }

        /// <summary>
        /// Adapts a condition to WaitFor by returning non-null once the condition holds. The
        /// default limit is 30 seconds.
        /// </summary>
        private static void Until(Func<bool> condition, int milliseconds = 30000) => ProgramHarness.WaitFor(() => condition() ? "" : null, milliseconds);

        private static T Field<T>(object owner, string name)
        {
            // Walks up the base types, because GetField with NonPublic does not return private
            // fields declared in a base class.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
            // Reached only when no type in the chain declares the field.
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        private sealed class Close : IEqualityComparer<double>
        {
            private readonly double _tolerance;

            public Close(double tolerance) => _tolerance = tolerance;

            /// <summary>
            /// The tolerance is relative above a magnitude of 1 and absolute below it. With 1e-9, a
            /// = 1000 allows a difference of 1e-6, while a = 0.5 allows 1e-9.
            /// </summary>
            public bool Equals(double a, double b) => Math.Abs(a - b) <= _tolerance * Math.Max(1, Math.Abs(a));

            /// <summary>
            /// A constant hash sends every comparison to Equals, which keeps a tolerant equality
            /// consistent.
            /// </summary>
            public int GetHashCode(double value) => 0;
        }

        /// <summary>
        /// The program with a new project holding an S11 scan and a fixed-frequency scan whose one
        /// result is measured behind the licence check (the stand-in's unit has none), as
        /// RFScanForm.Run does once CanRun passes.
        /// </summary>
        public sealed class Session : IDisposable
        {
            internal readonly ProgramHarness Program = new ProgramHarness();
            internal readonly ProjectForm Project;
            internal readonly Scan Scan;
            internal readonly RFScanForm View;
            internal readonly S11ScanForm S11View;

            public Session()
            {
                // The configuration download is offered only while none is stored; then the licence message.
                if (ProgramHarness.WaitFor(() => Buttons().FirstOrDefault(b => b == "Yes" || b == "OK")) == "Yes")
                {
                    ProgramHarness.Click("Yes");
                    ProgramHarness.Click("OK");
                }
                ProgramHarness.Click("OK");
                Ui(() => Field<ToolStripItem>(Main, "NewProject_ToolStripMenuItem").PerformClick());
                Project = Ui(() => (ProjectForm)Main.ActiveMdiChild);
                // The S11 scan is added first; its form is the S11 view used by the pane test.
                S11View = (S11ScanForm)AddScan(EMNodeType.S11).NodeForm;
                TreeViewNodeTag tag = AddScan(EMNodeType.FixedFrequency);
                Scan = tag.NodeScan;
                View = (RFScanForm)tag.NodeForm;

                // Binds the view's private handler to the scan's update event by name, on the view
                // instance.
                Scan.InstrumentUpdateEvent += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), View, "OnInstrumentUpdateEvent");
                // Setup must succeed before Start.
                Assert.True(Scan.Setup(false));
                Scan.Start();
                // Ready once the scan thread has ended, the project lists exactly one result with
                // results in the view, and the status is clear.
                Until(() => !Scan.IsAlive && Ui(() => List.Items.Count == 1 && View.HasResults) && Status() == "");
            }

            internal MainForm Main => Program.Main;

            /// <summary>
            /// Looked up by reflection on every access.
            /// </summary>
            internal ListView List => Field<ListView>(Project, "ScansResults_listView");

            internal T Ui<T>(Func<T> function) => Program.Ui(function);

            internal void Ui(Action action) => Program.Ui(action);

            /// <summary>
            /// The status label's text; the tests read it as blank while the program is idle.
            /// </summary>
            internal string Status() => Ui(() => Field<ToolStripItem>(Main, "ProgressBar_toolStripStatusLabel").Text);

            /// <summary>Selects PW (0) or SRM (1) in the toolbar and waits for the far field.</summary>
            internal void Transformation(int index)
            {
                Ui(() => Field<ToolStripComboBox>(Main, "FarFieldTransformation_toolStripComboBox").SelectedIndex = index);
                // Allows up to two minutes for the far field to finish.
                Until(() => Status() == "" && Scan.ScanResults[0].RFScanValues.ScanResults.FarFieldResultsReady(), 120000);
            }

            internal void Mode(string button) => Ui(() => Field<ToolStripItem>(Main, button).PerformClick());

            /// <summary>
            /// A right click on a view (the press tells the shared menu its view, the context-menu
            /// message opens it); returns the items offered and clicks the one named, if any.
            /// </summary>
            internal string[] RightClick(Control view, ContextMenuStrip menu, string click = null)
            {
                string[] items = Ui(() =>
                {
                    Invoke(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
                    object[] message = { Message.Create(view.Handle, 0x7B, view.Handle, new IntPtr(-1)) };
                    view.GetType().GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, message);
                    // Lists only the items that are available, which depends on the view the menu
                    // was opened for.
                    return menu.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Text).ToArray();
                });
                // The click is posted, since a menu item may open a dialog that the caller then
                // answers.
                Main.BeginInvoke(new Action(() =>
                {
                    menu.Items.Cast<ToolStripItem>().FirstOrDefault(i => i.Text == click)?.PerformClick();
                    menu.Close();
                }));
                // An empty Ui call is made after the post, before the items are returned.
                Ui(() => { });
                return items;
            }

            private TreeViewNodeTag AddScan(EMNodeType type)
            {
                TreeView tree = Field<TreeView>(Project, "Project_treeView");
                // The root is selected, so the new scan is added under it.
                Ui(() => tree.SelectedNode = tree.Nodes[0]);
                // Posted because adding a scan raises a dialog, which is answered OK.
                Main.BeginInvoke(new Action(() => Project.AddScan(type)));
                ProgramHarness.Click("OK");
                // Waits for the selected node to carry a tag, and returns that tag.
                return ProgramHarness.WaitFor(() => Ui(() => tree.SelectedNode.Tag as TreeViewNodeTag));
            }

            private static IEnumerable<string> Buttons()
            {
                // Ampersands are removed, so a button shown as "&Yes" matches "Yes".
                return ProgramHarness.OpenForms.Where(f => f.Visible).SelectMany(f => Descendants(f)).OfType<Button>().Where(b => b.Visible).Select(b => b.Text.Replace("&", ""));
            }

            /// <summary>
            /// Depth-first recursion, listing each control before its children.
            /// </summary>
            private static IEnumerable<Control> Descendants(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => Descendants(c).Prepend(c));

            public void Dispose()
            {
                Ui(() => Project.Modified = false);
                Program.Dispose();
            }
        }
    }
}
