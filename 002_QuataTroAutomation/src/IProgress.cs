/*
 * Progress reporting with a main bar and an optional sub-bar. SetMinMaxStepValues sets ranges,
 * step sizes and labels for both bars in one call. The step methods then advance them, and the
 * read-only Cancel flag can be checked between steps before Close.
 */
using System;

namespace QuataTro.Automation
{
    public interface IProgress
    {
        bool PerformStep(string labelText);
        bool SetMainText(string progText);
        bool PerformStepOnSubProgressBar(string labelText);
        void ResetSubProgressBar();

        void SetMinMaxStepValues(int minValue,
                                  int maxValue,
                                  int step,
                                  int minValueSubBar,
                                  int maxValueSubBar,
                                  int stepSubBar,
                                  string progressLabel,
                                  string progressLabelSubBar);
        bool Cancel { get; }
        void Close();
        bool UseSubProgressBar { get; }
        IProgressBar MainProgressBar { get; }
    }
}
