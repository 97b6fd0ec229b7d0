/*
 * Shows a popup border around a control for a set time. Show opens the popup and starts a timer,
 * and the timer's tick stops that timer and closes the popup. The timer interval and the border
 * brush are read from settings once, in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace QuickSearchAddin
{
  /// <summary>
  /// The popup to highlight active controls.
  /// </summary>
  public partial class HighLight : System.Windows.Controls.Primitives.Popup
  {
    private readonly DispatcherTimer _showtimer;

    public Brush ActiveBorderBrush { get; set; }

    public HighLight()
    {
      // Interval to show the highlight popup.
      _showtimer = new DispatcherTimer();
      _showtimer.Interval = TimeSpan.FromSeconds(Settings.Default.Command_Highlight_TimeSpan_Seconds);
      _showtimer.Tick += Showtimer_Tick;
      ActiveBorderBrush = new SolidColorBrush(Settings.Default.Command_Highlight_Color);
      // Bindings in the markup that have no source of their own resolve against this popup.
      DataContext = this;
      InitializeComponent();
    }

    void Showtimer_Tick(object sender, EventArgs e)
    {
      _showtimer.Stop();
      IsOpen = false;
    }

    public double BorderWidth
    {
      // Sizes the inner ActiveBorder element, which exists only after InitializeComponent has run.
      get { return ActiveBorder.Width; }
      set { ActiveBorder.Width = value; }
    }

    public double BorderHeight
    {
      get { return ActiveBorder.Height; }
      set { ActiveBorder.Height = value; }
    }

    /// <summary>
    /// Shows the highlighting popup.
    /// </summary>
    public void Show()
    {
      IsOpen = true;
      _showtimer.Start();
    }
  }
}
