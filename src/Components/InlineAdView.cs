namespace Pelbedor.Components
{
    /// <summary>
    /// An ad shown inside a layout, from the platform's InlineAdView.
    /// </summary>
    public class InlineAdView : AVComponent
    {
        public InlineAdView() : base(Pelbedor.Instance.Factory.InlineAdView()) { }
    }
}
