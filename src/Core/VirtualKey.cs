namespace Pelbedor.Core
{
    /// <summary>
    /// Keyboard keys a command can be bound to. The numbers are the Windows virtual-key codes,
    /// which AVCommand.GetLoadString writes out.
    /// </summary>
    public enum VirtualKey
    {
        None = 0,
        Back = 8,
        Tab = 9,
        Enter = 13,
        Shift = 16,
        Control = 17,
        Menu = 18,
        Escape = 27,
        Space = 32,
        PageUp = 33,
        PageDown = 34,
        End = 35,
        Home = 36,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        Delete = 46,
        Number0 = 48, Number1, Number2, Number3, Number4, Number5, Number6, Number7, Number8, Number9,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 112, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class VirtualKeyExtensions
    {
        /// <summary>
        /// Short name of the key as shown on a key cap: "Ctrl", "Alt", "Esc", the digit of a
        /// number key, otherwise the key's name.
        /// </summary>
        public static string GetString(this VirtualKey key)
        {
            return key switch
            {
                VirtualKey.Control => "Ctrl",
                VirtualKey.Menu => "Alt",
                VirtualKey.Escape => "Esc",
                >= VirtualKey.Number0 and <= VirtualKey.Number9 => ((int)key - (int)VirtualKey.Number0).ToString(),
                _ => key.ToString()
            };
        }
    }
}
