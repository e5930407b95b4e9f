using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Text;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Media.Transformation;
using Avalonia.Platform;
using Avalonia.Threading;

namespace Ixralio.Launcher.UI;

// the cinematic billboard on the Launcher page: a dark gradient backdrop with an
// asset image faded in on the right, ember particles drifting up through it,
// a bottom vignette, and the title card over the lower third.
public sealed class HeroBanner : Border
{
    private static readonly Color EmberBright = Color.FromRgb(0xC8, 0x10, 0x2E);
    private static readonly Color EmberGold = Color.FromRgb(0xD9, 0xB5, 0x6C);
    private static readonly Color VoidRed = Color.FromRgb(0x6E, 0x0A, 0x17);

    private readonly Canvas _embers;
    private readonly List<(Ellipse Dot, double X, double Y, double Speed, double Drift)> _sparks;
    private readonly Random _rng;
    private readonly DispatcherTimer _timer;

    public HeroBanner()
    {
        CornerRadius = new CornerRadius(4);
        ClipToBounds = true;
        MinHeight = 230;
        BorderBrush = new SolidColorBrush(Color.FromArgb(0x5A, EmberGold.R, EmberGold.G, EmberGold.B));
        BorderThickness = new Thickness(1);

        // the backdrop: void on the left, a faint heat tint on the right
        Background = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
            EndPoint = new RelativePoint(1, 1, RelativeUnit.Relative),
            GradientStops = { new GradientStop(Color.FromRgb(0x07, 0x06, 0x08), 0), new GradientStop(Color.FromRgb(0x18, 0x07, 0x0B), 0.65), new GradientStop(Color.FromRgb(0x48, 0x09, 0x14), 1) },
        };

        _embers = new Canvas { IsHitTestVisible = false };
        _sparks = [];
        // A fixed seed gives the same ember layout and wrap positions on every run.
        _rng = new Random(7);
        // 33 ms gives roughly 30 ticks per second.
        _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(33) };

        // Grid children stack in the order they are added: art at the bottom, then embers, then
        // the vignette (which dims embers near the bottom), with the title on top.
        var shell = new Grid();
        shell.Children.Add(Art());
        shell.Children.Add(_embers);
        shell.Children.Add(Vignette());
        shell.Children.Add(Title());
        Child = shell;

        AttachedToVisualTree += OnAttached;
        DetachedFromVisualTree += OnDetached;
        _timer.Tick += OnTick;
        // ember field is seeded once the banner has bounds
        SizeChanged += (_, _) => SeedSparks();
    }

    private static Control Art()
    {
        var frame = new Image { Stretch = Stretch.UniformToFill, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Stretch };
        // fade the art's own inner edge away so it blends instead of edging
        frame.OpacityMask = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
            EndPoint = new RelativePoint(1, 0, RelativeUnit.Relative),
            GradientStops = { new GradientStop(Colors.Transparent, 0), new GradientStop(Colors.Black, 0.35), new GradientStop(Colors.Black, 1) },
        };
        // If the asset fails to load, the image stays empty and only the gradient shows.
        try
        {
            using var s = AssetLoader.Open(new Uri(StringTable.GetString68()));
            frame.Source = new Bitmap(s);
        }
        catch { }
        return new Border { HorizontalAlignment = HorizontalAlignment.Right, Child = frame, MaxWidth = 560, IsHitTestVisible = false };
    }

    private static Control Vignette() => new Border
    {
        IsHitTestVisible = false,
        // darkest at the bottom so the title card always sits on black
        Background = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
            EndPoint = new RelativePoint(0, 0.3, RelativeUnit.Relative),
            GradientStops = { new GradientStop(Color.FromArgb(0xF0, 0x08, 0x08, 0x0B), 0), new GradientStop(Color.FromArgb(0x00, 0x08, 0x08, 0x0B), 1) },
        },
    };

    private Control Title()
    {
        var tag = Palette.Loc(StringTable.GetString69(), 8, Palette.Gold, bold: true);
        var name = Palette.Loc(StringTable.GetString70(), 30, Palette.TextPrimary, bold: true);
        var date = Palette.Loc(StringTable.GetString71(), 12, Palette.TextSecondary);
        var bits = new Control[] { tag, name, date };
        var stack = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Bottom,
            HorizontalAlignment = HorizontalAlignment.Left,
            Margin = new Thickness(28, 0, 28, 22),
            Spacing = 4,
        };
        for (int i = 0; i < bits.Length; i++)
        {
            PrimeForReveal(bits[i]);
            stack.Children.Add(bits[i]);
        }
        // staggered slide-up reveal once the banner is on screen
        AttachedToVisualTree += async (_, _) =>
        {
            for (int i = 0; i < bits.Length; i++)
            {
                // The delays add up, so the three lines start at 120, 350 and 690 ms after attach.
                await Task.Delay(120 + (i * 110));
                Reveal(bits[i]);
            }
        };
        return stack;
    }

    // headline reveal: RenderTransform + Opacity transitions
    private static void PrimeForReveal(Control c)
    {
        c.Opacity = 0;
        c.RenderTransform = TransformOperations.Parse(StringTable.GetString72());
        // Opacity and transform are set before Transitions, so the hidden start state applies at
        // once. Only the later Reveal values animate.
        c.Transitions = new Transitions
        {
            new DoubleTransition { Property = Visual.OpacityProperty, Duration = TimeSpan.FromMilliseconds(600), Easing = new CubicEaseOut() },
            new TransformOperationsTransition { Property = Visual.RenderTransformProperty, Duration = TimeSpan.FromMilliseconds(600), Easing = new CubicEaseOut() },
        };
    }

    private static void Reveal(Control c)
    {
        c.Opacity = 1;
        c.RenderTransform = TransformOperations.Parse(StringTable.GetString73());
    }

    // embers: tiny specks seeded across the banner with random speed+drift,
    // which rise and wrap around to the bottom. local state per item in the tuple,
    // so the whole field moves off one shared clock
    private void SeedSparks()
    {
        // SizeChanged fires on every resize, but the field is seeded only once. A width under 10
        // means there are no real bounds yet, so every spark would start at x≈0. Later resizes
        // keep the old positions; only wrapped sparks pick up the new bounds.
        if (_sparks.Count > 0 || Bounds.Width < 10) { return; }
        for (int i = 0; i < 26; i++)
        {
            double size = 2 + (_rng.NextDouble() * 3);
            var dot = new Ellipse
            {
                Width = size,
                Height = size,
                Fill = new SolidColorBrush(i % 4 == 0 ? EmberGold : EmberBright, 1),
                Opacity = 0.15 + (_rng.NextDouble() * 0.45),
            };
            // Speed is 0.25 to 1.05 px per tick (about 7.5 to 31.5 px/s at 30 ticks/s). Drift is
            // -0.2 to 0.2 px per tick, fixed for each spark.
            _sparks.Add((dot, _rng.NextDouble() * Bounds.Width, _rng.NextDouble() * Bounds.Height, 0.25 + (_rng.NextDouble() * 0.8), (_rng.NextDouble() - 0.5) * 0.4));
            _embers.Children.Add(dot);
        }
    }

    private void OnTick(object? sender, EventArgs e)
    {
        for (int i = 0; i < _sparks.Count; i++)
        {
            var (dot, x, y, speed, drift) = _sparks[i];
            y -= speed;
            x += drift;
            // Dots are at most 5 px across, so at -6 a spark is fully off the top. It comes back
            // in from just below the bottom edge.
            if (y < -6)
            {
                // wrap to the bottom, somewhere new
                y = Bounds.Height + 6;
                x = _rng.NextDouble() * Bounds.Width;
            }
            // The tuple is a value copy, so the moved position must be written back into the list,
            // or every spark would stay where it was.
            _sparks[i] = (dot, x, y, speed, drift);
            Canvas.SetLeft(dot, x);
            Canvas.SetTop(dot, y);
        }
    }

    /// <summary>
    /// The clock runs only while the banner is attached.
    /// </summary>
    private void OnAttached(object? sender, VisualTreeAttachmentEventArgs e) => _timer.Start();
    private void OnDetached(object? sender, VisualTreeAttachmentEventArgs e) => _timer.Stop();
}
