namespace Pelbedor.Core
{
    /// <summary>
    /// Abstract class representing a command within the Pelbedor application.
    /// Implement this class to run one (1) specific function.
    /// </summary>
    public abstract class AVCommand
    {
        /// <summary>
        /// Get or set, Virtual key shortcut of the command.
        /// <example><code>
        /// List = [ VirtualKey.Escape, VirtualKey.Shift, VirtualKey.M ]
        /// will run Execute by pressing the Esc + M + Shift buttons at the same time.
        /// </code></example>
        /// </summary>
        public abstract List<VirtualKey> Keys { get; set; }
        /// <summary>
        /// Get or set visibility of the command on the menu. Default value true
        /// </summary>
        public bool IsVisible { get; set; }
        /// <summary>
        /// Get Type of the command use to serialize and deserialize it.
        /// </summary>
        public CommandType Type { get; protected set; }
        /// <summary>
        /// Get type, ExtraAttribute string. Used when loading commands by themes
        /// </summary>
        public string ExtraAttribute { get; set; } = string.Empty;
        /// <summary>
        /// Get or set if the command can be configured through the GUI
        /// </summary>
        public bool IsConfigurable { get; set; }
        /// <summary>
        /// Base constructor of an AVCommand.
        /// </summary>
        public AVCommand()
        {
            // Defaults that apply unless a subclass changes them after the base constructor runs.
            IsVisible = true;
            IsConfigurable = true;
        }
        /// <summary>
        /// Method that is executed by programming shortcuts
        /// </summary>
        /// <returns></returns>
        public abstract Task Execute();

        /// <summary>
        /// Build the string used to load the command
        /// </summary>
        /// <returns>Command string serialized</returns>
        public virtual string GetLoadString()
        {
            // Format: the type number, then ExtraAttribute, then one number per key, all separated
            // by ';'. For example, Type 3 with ExtraAttribute "x" and keys 27 and 77 gives
            // "3;x;27;77". An empty ExtraAttribute still leaves an empty field, as in "3;;27". A
            // ';' inside ExtraAttribute would shift every field after it. With no keys, the string
            // ends after ExtraAttribute.
            string loadString = ((int)Type).ToString() 
                                + ";" + ExtraAttribute;

            // Keys are written in list order, so the saved string keeps that order. Keys must not
            // be null.
            foreach (VirtualKey key in Keys)
                loadString += ";" + ((int)key).ToString();

            return loadString;
        }
    }
}
