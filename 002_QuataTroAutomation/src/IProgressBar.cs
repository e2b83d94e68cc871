/*
 * Drawable progress bar with colors, including a three-point gradient, plus value, step and
 * maximum, and smoothing and text options. Minimum has no setter, so SetRange is the only member
 * that sets the minimum, and it sets the maximum and value with it.
 */
using System.Drawing;

namespace QuataTro.Automation
{
    public interface IProgressBar
    {
        Color BackgroundColor { get; set; }
        Color ForegroundColor { get; set; }
        Color BorderColor { get; set; }
        int Value { get; set; } 
        int Step { get; set; }
        int Minimum { get; }
        int Maximum { get; set; }
        bool Smooth { get; set; }
        bool ShowProgressText { get; set; }
        Color GradientStartColor { get; set; }
        Color GradientMiddleColor { get; set; }
        Color GradientEndColor { get; set; }
        bool PerformStep();
        bool PerformStep(string labelText);
        bool SetMainText(string progText);
        string LabelText { get;set;}
        void SetRange( int minimum, int maximum, int value );
    }
}
