using System;
using ZedGraph;

namespace ZedGraph
{
    /// <summary>
    /// The members the suite's charts call that its own build of the graph library had beside
    /// ZedGraph's: step sizes for a range, and adding a point in fast mode.
    /// </summary>
    public static class ZedGraphFork
    {
        /// <summary>A "nice" step (1, 2 or 5 times a power of ten) giving about targetSteps steps over range.</summary>
        private static double CalcStepSize(double range, double targetSteps)
        {
            double tempStep = range / targetSteps;
            if (tempStep <= 0 || double.IsNaN(tempStep) || double.IsInfinity(tempStep))
                return 1.0;
            double magPow = Math.Pow(10.0, Math.Floor(Math.Log10(tempStep)));
            double magMsd = (int)(tempStep / magPow + .5);
            magMsd = magMsd > 5.0 ? 10.0 : magMsd > 2.0 ? 5.0 : magMsd > 1.0 ? 2.0 : magMsd;
            return magMsd * magPow;
        }

        public static double CalcXStepSize(this Scale scale, double range)
        {
            return CalcStepSize(range, Scale.Default.TargetXSteps);
        }

        public static double CalcYStepSize(this Scale scale, double range)
        {
            return CalcStepSize(range, Scale.Default.TargetYSteps);
        }

        /// <summary>Whether the control draws new points only (fast mode); nothing in the suite sets it.</summary>
        public static bool IsFastModeDiagram(this ZedGraphControl control)
        {
            return false;
        }

        /// <summary>Adds a point; outside fast mode the pane's axes are fitted to it.</summary>
        public static void AddPoint(this LineItem curve, double x, double y, GraphPane pane, bool bFastMode)
        {
            curve.AddPoint(x, y);
            if (!bFastMode && pane != null)
                pane.AxisChange();
        }
    }
}
