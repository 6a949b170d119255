/*
 * Holds app-wide UI state in one shared object reached through Instance: theme, default labels,
 * screen size and layout class, platform services and keyboard shortcuts. Init must run first,
 * since it stores the IFactory that version, root-page and URI calls go through. Key events come
 * in through AddKeyPress and RemoveKeyPress into the KeyPressed list, and OnKeyPressedChanged
 * checks that list against the registered commands. SetSize works out the content size class and
 * orientation and raises the size callbacks. The remaining methods build filled arrays, alert
 * buttons and empty-state views for components.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Pelbedor.Components;
using Pelbedor.Core;
using Pelbedor.Theme;

namespace Pelbedor
{
    public class Pelbedor
    {
        /// <summary>
        /// Created on first read of Instance; every caller after that gets the same object.
        /// </summary>
        private static Pelbedor instance;
        /// <summary>
        /// Set under _lockObjectCommands so that only one AddKeyPress chain runs at a time.
        /// </summary>
        private bool IsRunningCommand;
        public PelbedorTheme Theme { get; set; } = new DarkTheme(new AVColor(255,255,255,255),new AVColor(0,0,0,255));
        public string DefaultImage { get; set; } = "";
        public string DefaultAlertText { get; set; } = "Ok";
        public string DefaultCloseText { get; set; } = "Close";
        public string DefaultNothingYet { get; set; } = "Nothing Yet";
        public string DefaultConfirmText { get; set; } = "Confirm";
        public string DefaultSearchText { get; set; } = "Search";
        public string DefaultClearText { get; set; } = "Clear";
        public string DefaultApplyText { get; set; } = "Apply";
        public string DefaultFilters { get; set; } = "Filters";
        public static Pelbedor Instance
        {
            get
            {
                if (instance == null)
                    instance = new Pelbedor();
                return instance;
            }
        }

        /// <summary>
        /// Kept sorted by key count, longest first, by AddCommand.
        /// </summary>
        private List<AVCommand> Commands { get; set; } = new List<AVCommand>();
        /// <summary>
        /// Keys currently held down; it can hold the same key more than once because AddKeyPress
        /// does not check before adding.
        /// </summary>
        private List<VirtualKey> KeyPressed { get; set; } = new List<VirtualKey>();

        public AVLockObject GlobalLock { get; set; } = new AVLockObject();

        private object _lockObjectCommands = new object();

        public bool IsCommandEnabled { get; set; }

        public Action OnKeyPressed { get; set; }

        public Action OnKeyReleased { get; set; }

        public Action OnThemeChanged { get; set; }

        public bool Ads { get; set; }

        public Action<string> Log { get; set; }

        public AVPotentialType DefaultPotentialType { get; set; }
        public ContentSize ContentSize { get; set; }
        public ContentOrientation Orientation { get; set; }
        public Core.Idiom Idiom { get; set; }
        public Platform Platform { get; private set; }

        public bool IsRestrinctNavigationModeEnabled { get; set; }

        private IAVNavigationController _Navigation = null;

        public IAVNavigationController Navigation 
        { 
            get { return _Navigation; }
            set 
            { 
                // Non-null values are also passed to Factory.SetRootPage, so Factory must be set
                // first; use SetNavigation to assign without touching the root page.
                _Navigation = value;
                // Update Factory RootPage effectively
                if (value != null)
                {
                    Factory.SetRootPage(value);
                }
            } 
        }

        /// <summary>
        /// WeakReference does not keep its target alive, so pages listed here can still be
        /// collected.
        /// </summary>
        public List<(System.WeakReference, string)> WeakPages = new List<(System.WeakReference, string)>();
        public float DensityPixel { get; set; }
        public float NotificationRatio { get; private set; }
        public int Width { get; set; }
        public int Heigth { get; set; }
        public Action<AVTraitCollection> OnContentSizeChanged { get; set; }
        public Action OnSizeChanged { get; set; }

        /// <summary>
        /// The setter runs OnLastButtonChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        private string _LastTouchedButton = String.Empty;
        public string LastTouchedButton 
        { 
            get { return _LastTouchedButton; }
            set
            {
                _LastTouchedButton = value;
                OnLastButtonChanged?.Invoke();
            }
        }
        private string _DebugString = String.Empty;
        public string DebugString 
        { 
            get { return _DebugString; }
            set
            {
                _DebugString = value;
                OnDebugStringChanged?.Invoke();
            }
        }
        public Action<Exception> OnError { get; set; }
        public Action OnDebugStringChanged { get; set; }
        public Action OnLastButtonChanged { get; set; }
        public Thickness SafeAreaInsets { get; set; }

        /// <summary>
        /// Factory is null until Init, so reading these before then throws.
        /// </summary>
        public string CurrentVersion => Factory.CurrentVersion();
        public string CurrentBuild => Factory.CurrentBuild();
        public IFactory Factory { get; set; } = null;
        public bool IsEditingText { get; set; }

        /// <summary>
        /// Replaces KeyPressed, turns commands on and sets NotificationRatio to 0.8. It ends with
        /// SetSize, so the size callbacks already set can fire from here.
        /// </summary>
        public void Init(PelbedorTheme theme, int width, int height, Idiom idiom, IFactory factory, Platform platform)
        {
            this.Theme = theme;
            this.Idiom = idiom;
            this.Factory = factory;
            this.Platform = platform;
            this.DensityPixel = factory.DensityPixel();
            this.KeyPressed = new List<VirtualKey>();
            this.IsCommandEnabled = true;
            this.NotificationRatio = 0.8f;
            SetSize(width, height);
        }

        /// <summary>
        /// With updateRootPage true the root page is updated even for null, which the Navigation
        /// setter skips.
        /// </summary>
        public void SetNavigation(IAVNavigationController navigation, bool updateRootPage)
        {
            _Navigation = navigation;
            if (updateRootPage) Factory.SetRootPage(navigation);
        }
        /// <summary>
        /// Returns the live list, but AddCommand swaps in a new list, so a reference taken here
        /// stops showing commands added later.
        /// </summary>
        public List<AVCommand> GetCommands()
        {
            return Commands;
        }

        public bool IsKeyPressed(VirtualKey key)
        {
            return KeyPressed.Contains(key);
        }

        /// <summary>
        /// A key pressed while a command chain is still running is dropped and never reaches
        /// KeyPressed. The method is async void, so an exception from a command goes to the
        /// synchronization context and not to the caller.
        /// </summary>
        public async void AddKeyPress(VirtualKey key)
        {
            lock(_lockObjectCommands){
                if (IsRunningCommand == true)
                    return;
                IsRunningCommand = true;
            }
            try
            {
                KeyPressed.Add(key);
                OnKeyPressed?.Invoke();
                // The key is added before the check, so the new key already counts toward a match.
                await OnKeyPressedChanged();
            }
            finally
            {
                // This is reset only after the whole command chain has been awaited or has thrown.
                IsRunningCommand = false;
            }
        }

        /// <summary>
        /// Removes every copy of the key, so one release clears a key that was added more than
        /// once.
        /// </summary>
        public void RemoveKeyPress(VirtualKey key)
        {
            KeyPressed.RemoveAll(x => x == key);
            OnKeyReleased?.Invoke();
        }

        /// <summary>
        /// FormD splits an accented letter into its base letter and a combining mark. The marks are
        /// dropped and the text is recomposed, so "Café" becomes "Cafe".
        /// </summary>
        public string RemoveAccent(string text)
        {
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
            {
                var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
                if (unicodeCategory != UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(c);
                }
            }

            string result = stringBuilder.ToString().Normalize(NormalizationForm.FormC);

            // "æ" has no decomposition, so FormD leaves it whole and it is replaced here.
            result = result.Replace("æ", "ae");

            return result;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the held keys through it.
        /// </summary>
        public List<VirtualKey> GetKeyPressed()
        {
            return KeyPressed.ToList();
        }
        
        /// <summary>
        /// Runs at most one command: the first whose keys are all held. Because the list is
        /// longest-first, Ctrl+Shift+S is tried before Ctrl+S.
        /// </summary>
        public async Task OnKeyPressedChanged()
        {
            if (Commands != null && IsCommandEnabled == true)
            {
                foreach (AVCommand command in Commands)
                {
                    if (command.Keys.All(x => KeyPressed.Contains(x)))
                    {
                        // When Lock returns true, the loop ends and nothing runs.
                        var res = GlobalLock.Lock();
                        if (res)
                        {
                            break;
                        }
                        try
                        {
                            await command.Execute();
                            // Held keys are cleared only after a command succeeds, so the same
                            // combination must be pressed again to repeat it. If Execute throws,
                            // the keys stay and the finally block still unlocks.
                            ClearKeyPresses();
                        }
                        finally
                        {
                            GlobalLock.Unlock();
                        }
                        break;
                    }
                }
            }
        }
        
        public void AddCommand(AVCommand command)
        {
            if (Commands == null)
                Commands = new List<AVCommand>();
            Commands.Add(command);
            // OrderByDescending is stable, so commands with equal key counts keep the order they
            // were added in.
            Commands = Commands.OrderByDescending(x => x.Keys.Count()).ToList();
        }

        public List<string> GetCommandsString()
        {
            return Commands.ConvertAll(x => x.GetLoadString());
        }
        
        public void ClearKeyPresses()
        {
            KeyPressed.Clear();
        }

        public void SetTheme(PelbedorTheme theme)
        {
            this.Theme = theme;
            OnThemeChanged?.Invoke();
        }

        /// <summary>
        /// The old size, content size and orientation are saved before SetContentSize and
        /// SetOrientation overwrite them. That lets both callbacks compare before and after.
        /// </summary>
        public void SetSize(int width, int height)
        {
            int oldWidth = Width;
            int oldHeigth = Heigth;

            Width = width;
            Heigth = height;
            ContentSize currentContentSize = ContentSize;
            ContentOrientation currentContentOrientation = Orientation;
            SetContentSize(width);
            SetOrientation(width, height);
            AVTraitCollection newTraitCollection = new AVTraitCollection(Instance.ContentSize, currentContentSize, Instance.Orientation, currentContentOrientation);
            // Fires only when the size class or orientation changes. On a tablet, going from
            // 1000x700 to 1300x700 moves Medium to Large and fires both callbacks, but 1000x700 to
            // 1100x700 fires only OnSizeChanged.
            if (currentContentSize != ContentSize || currentContentOrientation != Orientation)
            {
                OnContentSizeChanged?.Invoke(newTraitCollection);
            }
            if ((oldWidth != Width || oldHeigth != Heigth))
            {
                OnSizeChanged?.Invoke();
            }
        }

        public void OpenUri(Uri uri)
        {
            Factory.OpenUri(uri);
        }

        /// <summary>
        /// A phone is always Small. Other idioms use width only: under 800 is Small, 800 up to 1199
        /// is Medium, and 1200 or more is Large, so 800 gives Medium.
        /// </summary>
        public void SetContentSize(double width)
        {
            if (Idiom == Idiom.Phone)
            {
                ContentSize = ContentSize.Small;
            }
            else if (width < 800)
            {
                ContentSize = ContentSize.Small;
            }
            else if (width < 1200)
            {
                ContentSize = ContentSize.Medium;
            }
            else
            {
                ContentSize = ContentSize.Large;
            }
        }

        public void SetOrientation(double width, double height)
        {
            // A square size counts as Vertical.
            if (width > height)
            {
                Orientation = ContentOrientation.Horizontal;
            }
            else
            {
                Orientation = ContentOrientation.Vertical;
            }
        }

        /// <summary>
        /// Picks the first stop pair whose range holds percent and blends the two colours linearly.
        /// The result alpha is always 255. percents must be ascending, with at least as many
        /// entries as colors, because the fallback end index comes from colors.Length.
        /// </summary>
        public AVColor ColorFromGradient(float percent, AVColor[] colors, float[] percents)
        {
            int cIndex1 = 0;
            int cIndex2 = colors.Length - 1;
            for (int i = 0; i < percents.Length - 1; i++)
            {
                if (percent >= percents[i] && percent <= percents[i + 1])
                {
                    cIndex1 = i;
                    cIndex2 = i + 1;
                    break;
                }
            }

            var c1 = colors[cIndex1];
            var c2 = colors[cIndex2];

            float extent = percents[cIndex1];
            float range = percents[cIndex2];

            // For percents {0, 0.5, 1} and percent 0.75, the segment is 1–2 and extentPercent is
            // 0.5. Going from Red 255 to Red 0 then gives 127.5, which rounds to 128.
            // A percent outside the stops takes the nearer end colour.
            float extentPercent = Math.Clamp((percent - extent) / (range - extent), 0f, 1f);
            float inverseRelPercent = 1.0f - extentPercent;

            var Red = Convert.ToInt32((c1.Red * inverseRelPercent) + (c2.Red * extentPercent));
            var Green = Convert.ToInt32((c1.Green * inverseRelPercent) + (c2.Green * extentPercent));
            var Blue = Convert.ToInt32((c1.Blue * inverseRelPercent) + (c2.Blue * extentPercent));

            return new AVColor(Red, Green, Blue, 255);
        }

        /// <summary>
        /// Makes one Primary-style button per string, in the order given.
        /// </summary>
        public List<AVButton> GenerateAlertButtons(params string[] text)
        {
            List<AVButton> buttons = new List<AVButton>();
            foreach (string item in text)
            {
                AVButton button = new AVButton(ButtonStyle.Primary, item, null);
                buttons.Add(button);
            }

            return buttons;
        }

        /// <summary>
        /// Every slot is null.
        /// </summary>
        public DataListView.PotentialViewModel[] GeneratePotentialViewArray(int lenght)
        {
            DataListView.PotentialViewModel[] array = new DataListView.PotentialViewModel[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = null;
            }

            return array;
        }

        /// <summary>
        /// Reads the theme text colour at call time, so a later SetTheme does not change arrays
        /// already built.
        /// </summary>
        public AVColor[] GenerateTextColorArray(int lenght)
        {
            AVColor[] array = new AVColor[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = Pelbedor.Instance.Theme.TextColor;
            }

            return array;
        }

        public AVColor[] GenerateTextColorArray(int lenght, AVColor color)
        {
            AVColor[] array = new AVColor[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = color;
            }

            return array;
        }

        /// <summary>
        /// Every slot is AVColors.Transparent.
        /// </summary>
        public AVColor[] GenerateColorArray(int lenght)
        {
            AVColor[] array = new AVColor[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = AVColors.Transparent;
            }

            return array;
        }

        public FontAttributes[] GenerateFontAttributeArray(int lenght, FontAttributes fa = FontAttributes.None)
        {
            FontAttributes[] array = new FontAttributes[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = fa;
            }

            return array;
        }

        /// <summary>
        /// Fills with empty strings, not nulls.
        /// </summary>
        public string[] GenerateTextArray(int lenght)
        {
            string[] array = new string[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = "";
            }

            return array;
        }

        /// <summary>
        /// True only on Windows.
        /// </summary>
        public bool IsKeyboardSupported()
        {
            if (Platform == Core.Platform.Windows)
                return true;
            else return false;
        }

        /// <summary>
        /// Clears the parent and puts in a vertical stack with a Title4 heading. An empty text uses
        /// DefaultNothingYet, and a non-empty description adds a centred body line in the theme's
        /// LightTextColor.
        /// </summary>
        public void GetNothingYet(IAVStack parent, string text = "", int padding = 50, string description = "")
        {
            parent.Clear();
            AVVerticalStack stack = new AVVerticalStack();
            stack.Padding = padding;
            AVLabel title = new AVLabel(text == "" ? Pelbedor.Instance.DefaultNothingYet : text, TextStyle.Title4);
            title.Alignment = Alignment.Center;
            stack.Add(title);
            if (description != "")
            {
                AVLabel emptyText = new AVLabel(description, TextStyle.Body);
                emptyText.TextColor = this.Theme.LightTextColor;
                emptyText.Alignment = Alignment.Center;
                stack.Add(emptyText);
            }
            parent.Add(stack);
        }

        /// <summary>
        /// Same as the IAVStack overload, except that the inner stack also uses
        /// Distribution.Center.
        /// </summary>
        public void GetNothingYet(AVVerticalStack parent, string text = "", int padding = 50, string description = "")
        {
            parent.Clear();
            AVVerticalStack stack = new AVVerticalStack() { Distribution = Distribution.Center };
            stack.Padding = padding;
            AVLabel title = new AVLabel(text == "" ? Pelbedor.Instance.DefaultNothingYet : text, TextStyle.Title4);
            title.Alignment = Alignment.Center;
            stack.Add(title);
            if (description != "")
            {
                AVLabel emptyText = new AVLabel(description, TextStyle.Body);
                emptyText.TextColor = this.Theme.LightTextColor;
                emptyText.Alignment = Alignment.Center;
                stack.Add(emptyText);
            }
            parent.Add(stack);
        }

        /// <summary>
        /// Same as the IAVStack overload, with the vertical stack placed inside the horizontal
        /// parent.
        /// </summary>
        public void GetNothingYet(AVHorizontalStack parent, string text = "", int padding = 50, string description = "")
        {
            parent.Clear();
            AVVerticalStack stack = new AVVerticalStack();
            stack.Padding = padding;
            AVLabel title = new AVLabel(text == "" ? Pelbedor.Instance.DefaultNothingYet : text, TextStyle.Title4);
            title.Alignment = Alignment.Center;
            stack.Add(title);
            if (description != "")
            {
                AVLabel emptyText = new AVLabel(description, TextStyle.Body);
                emptyText.TextColor = this.Theme.LightTextColor;
                emptyText.Alignment = Alignment.Center;
                stack.Add(emptyText);
            }
            parent.Add(stack);
        }

        /// <summary>
        /// Only "&lt;br&gt;" is handled; it becomes the platform's line break.
        /// </summary>
        public string AttributeText(string text)
        {
            text = text.Replace("<br>", System.Environment.NewLine);
            return text;
        }
    }
}
