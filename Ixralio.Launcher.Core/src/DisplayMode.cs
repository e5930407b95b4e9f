/*
 * Two-member enums naming the launcher's window display modes and graphics APIs.
 */
namespace Ixralio.Launcher.Core;

public enum DisplayMode
{
    Windowed,
    Fullscreen,
}

public enum GraphicsApi
{
    DirectX11,
    OpenGL,
}
