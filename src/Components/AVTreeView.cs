/*
 * Draws a clickable tree of labeled nodes on a SkiaSharp canvas that can be panned and zoomed. The
 * four IBranch kinds share one shape: RootBranch is an invisible top node, Branch and TitleBranch
 * draw as rounded text cards, EndBranch draws as a circled X, and Additions are side labels drawn
 * beside the link to a child. On every paint, RenderTree measures widths bottom-up with
 * CalculateNodeWidth, sets positions top-down with PositionNodes, and then DrawTree draws each
 * card and records its ClickableBounds. A touch is mapped back through pan and zoom and matched
 * against those bounds by GetClickedNode, so a node can be clicked only after it has been drawn
 * once.
 */
using Pelbedor.Core;
using SkiaSharp;

namespace Pelbedor.Components;

public class AVTreeView : AVFrame
{
    /// <summary>
    /// Additions stays null unless passed in. Childrens defaults to an empty list, except in the
    /// two-argument overload, which stores whatever list it is given.
    /// </summary>
    public class Branch : IBranch
    {
        public SKRect? ClickableBounds { get; set; }
        public string Title { get; set; }
        public List<IBranch> Additions { get; set; }
        public List<IBranch> Childrens { get; set; }
        public AVColor BackgroundColor { get; set; }
        public bool IsBold { get; set; }
        public float TextWidth { get; set; }
        public float TotalWidth { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        /// <summary>
        /// OnCanvasTouch awaits this when the node's ClickableBounds contain the touch.
        /// </summary>
        public Func<Task> OnCick { get; set; }

        public Branch(string title)
        {
            Title = title;
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
            Childrens = [];
        }

        public Branch(string title, List<IBranch> childrens)
        {
            Title = title;
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
            Childrens = childrens;
        }

        public Branch(string title, List<IBranch> additions, List<IBranch>? childrens = null)
        {
            Title = title;
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
            Additions = additions;
            Childrens = childrens ?? [];
        }

        /// <summary>
        /// Drops the click handler and disposes the whole subtree, Additions first; Childrens must
        /// not be null here.
        /// </summary>
        public void Dispose()
        {
            OnCick = null;
            if (Additions != null)
            {
                foreach (var item in Additions) item.Dispose();
            }
            foreach (var item in Childrens) item.Dispose();
        }
    }

    /// <summary>
    /// Same data as Branch, but the layout's "is Branch" checks do not match it, so a TitleBranch
    /// with a single Branch child keeps the full 100 * Density vertical gap.
    /// </summary>
    public class TitleBranch : IBranch
    {
        public string Title { get; set; }
        public List<IBranch> Additions { get; set; }
        public List<IBranch> Childrens { get; set; }
        public SKRect? ClickableBounds { get; set; }
        public AVColor BackgroundColor { get; set; }
        public bool IsBold { get; set; }
        public float TextWidth { get; set; }
        public float TotalWidth { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public Func<Task> OnCick { get; set; }

        public TitleBranch(string title)
        {
            Title = title;
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
            Childrens = [];
        }

        public TitleBranch(string title, List<IBranch> childrens)
        {
            Title = title;
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
            Childrens = childrens;
        }

        public TitleBranch(string title, List<IBranch> additions, List<IBranch>? childrens = null)
        {
            Title = title;
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
            Additions = additions;
            Childrens = childrens ?? [];
        }

        public void Dispose()
        {
            OnCick = null;
            if (Additions != null)
            {
                foreach (var item in Additions) item.Dispose();
            }
            foreach (var item in Childrens) item.Dispose();
        }
    }

    /// <summary>
    /// Leaf marker drawn as a circled X instead of a card; it never receives ClickableBounds, so it
    /// cannot be clicked.
    /// </summary>
    public class EndBranch : IBranch
    {
        public string Title { get; set; } = "";
        public List<IBranch> Childrens { get; set; } = [];
        public List<IBranch>? Additions { get; set; } = null;
        public SKRect? ClickableBounds { get; set; }
        public AVColor BackgroundColor { get; set; }
        public bool IsBold { get; set; }
        public float TextWidth { get; set; }
        public float TotalWidth { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public Func<Task> OnCick { get; set; }

        public EndBranch()
        {
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
        }

        public void Dispose()
        {
            OnCick = null;
            if (Additions != null)
            {
                foreach (var item in Additions) item.Dispose();
            }
            foreach (var item in Childrens) item.Dispose();
        }
    }

    /// <summary>
    /// Top node that is never drawn; its children are placed with zero vertical gap, so they sit on
    /// its own row.
    /// </summary>
    public class RootBranch : IBranch
    {
        public string Title { get; set; } = "";
        public List<IBranch> Childrens { get; set; } = [];
        public List<IBranch>? Additions { get; set; } = null;
        public SKRect? ClickableBounds { get; set; }
        public AVColor BackgroundColor { get; set; }
        public bool IsBold { get; set; }
        public float TextWidth { get; set; }
        public float TotalWidth { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public Func<Task> OnCick { get; set; }
        public RootBranch(List<IBranch> childrens)
        {
            Childrens = childrens;
            BackgroundColor = Pelbedor.Instance.Theme.BackgroundSecondary;
        }

        public void Dispose()
        {
            OnCick = null;
            if (Additions != null)
            {
                foreach (var item in Additions) item.Dispose();
            }
            foreach (var item in Childrens) item.Dispose();
        }
    }

    public interface IBranch
    {
        string Title { get; set; }
        AVColor BackgroundColor { get; set; }
        SKRect? ClickableBounds { get; set; }
        bool IsBold { get; set; }
        List<IBranch> Childrens { get; set; }
        List<IBranch>? Additions { get; set; }
        float TextWidth { get; set; }
        float TotalWidth { get; set; }
        float X { get; set; }
        float Y { get; set; }
        Func<Task> OnCick { get; set; }

        void Dispose();
    }

    private float _zoom = 1f;

    /// <summary>
    /// Clamped to 0.1..10; OnZoom clamps the same way before assigning.
    /// </summary>
    public float Zoom
    {
        get => _zoom;
        set
        {
            _zoom = Math.Clamp(value, 0.1f, 10f);
        }
    }
    /// <summary>
    /// Screen-space offset applied before the zoom scale, so screen = world * Zoom + Pan.
    /// </summary>
    private float PanX { get; set; }
    private float PanY { get; set; }
    private bool NeedRedraw { get; set; } = true;
    private SKCanvasView Canvas { get; set; }
    private float Density { get; set; }
    /// <summary>
    /// Set once the first paint centers the root horizontally; later paints keep the user's pan.
    /// </summary>
    private bool IsInitialPanDone { get; set; }
    public RootBranch Root { get; set; }

    /// <summary>
    /// Declared without override, so it hides the base property and runs only when called through
    /// an AVTreeView reference. Once the canvas has a renderer, it also resizes the canvas.
    /// </summary>
    public int HeightRequest
    {
        get => base.HeightRequest;
        set
        {
            base.HeightRequest = value;
            if (Canvas.Renderer != null) Canvas.HeightRequest = value;
        }
    }

    public int WidthRequest
    {
        get => base.WidthRequest;
        set
        {
            base.WidthRequest = value;
            if (Canvas.Renderer != null) Canvas.WidthRequest = value;
        }
    }

    public AVTreeView(RootBranch root)
    {
        Canvas = new();

        var stack = new AVVerticalStack(Distribution.Fill)
        {
            Canvas
        };
        stack.Spacing = 0;
        Content = stack;

        Root = root;
        Density = Pelbedor.Instance.DensityPixel;

        // Each paint renders into a new offscreen surface of the same size, with pan and then zoom
        // applied, and copies it to the screen in one draw.
        Canvas.OnPaintSurface = (e) =>
        {
            var info = e.Info;
            var surface = e.Surface;
            var canvas = surface.Canvas;

            using var offscreen = SKSurface.Create(new SKImageInfo(info.Width, info.Height));
            var canvasOff = offscreen.Canvas;
            canvasOff.Clear(BackgroundColor.ToSKColor());       // fundo
            canvasOff.Translate(PanX, PanY);
            canvasOff.Scale(Zoom, Zoom);

            // Desenha a "raiz" e sua hierarquia
            RenderTree(canvasOff, Root);  
            canvas.DrawSurface(offscreen, new(0, 0));
        };

        Canvas.OnTouched = OnCanvasTouch;
        Canvas.OnPan = (x, y) =>
        {
            PanX += x;
            PanY += y;
            NeedRedraw = true;
            Canvas.InvalidateSurface();
        };
        // Zooms around the cursor, keeping the world point under (x, y) fixed. Example: Zoom 1,
        // Pan 0, cursor at (200, 100) and step 2 give world point (200, 100), new Zoom 2 and Pan
        // (-200, -100), and 200 * 2 - 200 = 200 stays under the cursor.
        Canvas.OnZoom = async (step, x, y) =>
        {
            float cursorXBeforeZoom = (x - PanX) / _zoom;
            float cursorYBeforeZoom = (y - PanY) / _zoom;

            float newZoom = Math.Clamp(_zoom * step, 0.1f, 10f);

            PanX = x - cursorXBeforeZoom * newZoom;
            PanY = y - cursorYBeforeZoom * newZoom;

            Zoom = newZoom;


            NeedRedraw = true;
            Canvas.InvalidateSurface();
        };
    }

    /// <summary>
    /// The canvas follows the allocated size rounded to int, and the sizes are only reassigned when
    /// they differ.
    /// </summary>
    protected override void OnSizeAllocated(double height, double width)
    {
        base.OnSizeAllocated(height, width);
        if (Convert.ToInt32(height) != Canvas.HeightRequest || Convert.ToInt32(width) != Canvas.WidthRequest)
        {
            Canvas.HeightRequest = Convert.ToInt32(height);
            Canvas.WidthRequest = Convert.ToInt32(width);
        }
    }

    private async Task OnCanvasTouch(SKPoint point)
    {
        // Undoes the paint transform, world = (screen - Pan) / Zoom, which is the space in which
        // ClickableBounds were recorded.
        float clickX = (point.X - PanX) / Zoom;  // Ajustar pelo Pan e Zoom
        float clickY = (point.Y - PanY) / Zoom;

        // Only the first match in GetClickedNode's search order is invoked, and a matched node
        // with no handler does nothing.
        var clickedNode = GetClickedNode(clickX, clickY, Root);
        if (clickedNode != null)
        {
            if (clickedNode.OnCick != null)
            {
                await clickedNode.OnCick.Invoke();
            }
        }
    }

    /// <summary>
    /// Post-order pass. TextWidth is the title width plus 16 of padding, and TotalWidth is the
    /// larger of that and the children's widths with spacing between them. Example: children 60 and
    /// 80 with spacing 50 give 60 + 50 + 80 + 50 - 50 = 190.
    /// </summary>
    private float CalculateNodeWidth(IBranch branch, SKPaint paint, float horizontalSpacing)
    {
        branch.TextWidth = paint.MeasureText(branch.Title) + 16;
        if (branch.Childrens.Count == 0)
        {
            branch.TotalWidth = branch.TextWidth;
            return branch.TextWidth;
        }

        float totalWidth = 0;
        foreach (var child in branch.Childrens)
        {
            totalWidth += CalculateNodeWidth(child, paint, horizontalSpacing) + horizontalSpacing;
        }

        totalWidth -= horizontalSpacing; // Remover espaçamento extra no final
        branch.TotalWidth = Math.Max(totalWidth, branch.TextWidth);
        return branch.TotalWidth;
    }

    /// <summary>
    /// Pre-order layout that needs the TotalWidth values from CalculateNodeWidth. Children are
    /// packed left to right across the parent's TotalWidth, each centered in its own slot, and each
    /// child is moved down 32 for every Addition to leave room for those labels.
    /// </summary>
    private void PositionNodes(IBranch branch, float x, float y, float horizontalSpacing)
    {
        branch.X = x;
        branch.Y = y;

        if (branch.Childrens.Count == 0) return;

        // Determina o espaçamento vertical com base no tipo do nó
        float verticalSpacing = 100 * Density;
        // Root keeps children on its own row. A Branch whose only child is a Branch, or any node
        // whose only child is an EndBranch, uses half the usual gap.
        if (branch is RootBranch)
        {
            verticalSpacing = 0;
        }
        else if (branch is Branch && branch.Childrens.Count == 1 && branch.Childrens.First() is Branch)
        {
            verticalSpacing = 50 * Density;
        }
        else if (branch.Childrens.Count == 1 && branch.Childrens.First() is EndBranch)
        {
            verticalSpacing = 50 * Density;
        }

        // Example: parent at x 500 with TotalWidth 190 and children 60 and 80 gives startX 405 and
        // the first child at 435, then startX 515 and the second child at 555.
        float startX = x - branch.TotalWidth / 2;
        foreach (var child in branch.Childrens)
        {
            var addCount = child.Additions?.Count ?? 0;
            PositionNodes(child, startX + child.TotalWidth / 2, y + verticalSpacing + (addCount * 32), horizontalSpacing);
            startX += child.TotalWidth + horizontalSpacing;
        }

        // Centraliza o nó pai com base no primeiro e último filho
        branch.X = (branch.Childrens.First().X + branch.Childrens.Last().X) / 2;
    }

    /// <summary>
    /// The circle radius and the X size are fixed numbers not multiplied by Density; both shapes
    /// sit 4 above the node's Y.
    /// </summary>
    private void DrawEnd(SKCanvas canvas, IBranch branch)
    {
        var radius = 10;
        var delta = 5;

        // Configuração do desenho do círculo e X
        using var paint = new SKPaint
        {
            Color = Pelbedor.Instance.Theme.LightTextColor.ToSKColor(),
            IsAntialias = true,
            TextSize = radius * Density,
            TextAlign = SKTextAlign.Center
        };
        paint.Style = SKPaintStyle.Stroke;
        paint.StrokeWidth = 2;

        // Desenho do círculo
        canvas.DrawCircle(branch.X, branch.Y - (4), radius, paint);


        // Desenho do X
        paint.Style = SKPaintStyle.Stroke;
        paint.StrokeWidth = 2;
        var deltaValue = radius - delta;
        canvas.DrawLine(branch.X - deltaValue, branch.Y - deltaValue - (4), branch.X + deltaValue, branch.Y + deltaValue - (4), paint); // Linha diagonal 1
        canvas.DrawLine(branch.X - deltaValue, branch.Y + deltaValue - (4), branch.X + deltaValue, branch.Y - deltaValue - (4), paint); // Linha diagonal 2
    }

    /// <summary>
    /// Draws a rounded card sized from the measured text plus 8 horizontal and 6 vertical margin,
    /// centered on x with y as the text baseline. It stores that rectangle as the branch's
    /// ClickableBounds, so hit testing uses whatever was drawn last.
    /// </summary>
    private void DrawTextWithBackground(SKCanvas canvas, IBranch branch, string text, float x, float y, AVColor backgroundColor, bool isBold)
    {
        // Configuração do texto
        using var textPaint = new SKPaint
        {
            Color = Pelbedor.Instance.Theme.TextColor.ToSKColor(),
            IsAntialias = true,
            TextSize = 14 * Density,
            TextAlign = SKTextAlign.Center
        };

        // Text color follows the card color through GetTextColor and replaces the theme color set
        // just above.
        textPaint.Color = backgroundColor.GetTextColor().ToSKColor();
        // Usa a fonte Arial em negrito
        if (isBold)
        {
            textPaint.Typeface = SKTypeface.FromFamilyName("Arial", SKFontStyle.Bold);
        }

        // Mede o tamanho do texto para definir a área de fundo
        var textBounds = new SKRect();
        textPaint.MeasureText(text, ref textBounds);

        // Configuração da área do fundo
        var textBackgroundBounds = new SKRect(
            x - (textBounds.Width * 0.5f) - 8, // Margem horizontal
            y + textBounds.Top - 6,           // Ajuste vertical
            x + (textBounds.Width * 0.5f) + 8,
            y + textBounds.Bottom + 6);

        using (var cardPaint = new SKPaint
        {
            Color = backgroundColor.ToSKColor(),
            IsAntialias = true,
            Style = SKPaintStyle.Fill
        })
        {
            canvas.DrawRoundRect(textBackgroundBounds, 8, 8, cardPaint); // Borda arredondada
        }

        branch.ClickableBounds = textBackgroundBounds;
        canvas.DrawText(text, x, y, textPaint);
    }

    /// <summary>
    /// Depth-first search that checks the node itself, then its Additions, then its Childrens, and
    /// returns the first hit. Nodes that were never drawn have null bounds and never match.
    /// </summary>
    public IBranch? GetClickedNode(float clickX, float clickY, IBranch branch)
    {
        // Verifica se o clique está dentro da área clicável do nó atual
        if (branch.ClickableBounds?.Contains(clickX, clickY) == true)
        {
            return branch;
        }

        // Recursivamente verifica os filhos
        if (branch.Additions != null)
        {
            foreach (var child in branch.Additions)
            {
                var clickedChild = GetClickedNode(clickX, clickY, child);
                if (clickedChild != null)
                {
                    return clickedChild;
                }
            }
        }

        foreach (var child in branch.Childrens)
        {
            var clickedChild = GetClickedNode(clickX, clickY, child);
            if (clickedChild != null)
            {
                return clickedChild;
            }
        }

        return null; // Nenhum nó foi clicado
    }

    /// <summary>
    /// Draws the node, then for each child the connecting line, the child's Addition labels and the
    /// child's subtree. Root is handled apart: it draws no card and no lines down to its children.
    /// </summary>
    private void DrawTree(SKCanvas canvas, IBranch branch, float additionOffset = 50f)
    {
        using var paint = new SKPaint
        {
            Color = Pelbedor.Instance.Theme.LightTextColor.ToSKColor(),
            IsAntialias = true,
            StrokeWidth = 2,
            Style = SKPaintStyle.Stroke,
            StrokeCap = SKStrokeCap.Round,
        };

        // Desenha o nó atual

        if (branch is EndBranch)
        {
            DrawEnd(canvas, branch);
        }
        else if (branch is not RootBranch)
        {
            DrawTextWithBackground(canvas, branch, branch.Title, branch.X, branch.Y, branch.BackgroundColor, branch.IsBold);
        }

        // Caso especial: Root com dois ou mais filhos
        if (branch is RootBranch)
        {
            // When Root has several children, each pair of neighbours is linked by a line whose
            // ends are offset by half of each TextWidth from the node centers.
            if (branch.Childrens.Count >= 2)
            {
                using (var cardPaint = new SKPaint
                {
                    Color = Pelbedor.Instance.Theme.LightTextColor.ToSKColor(),
                    StrokeWidth = 2,
                    IsAntialias = true,
                    StrokeCap = SKStrokeCap.Round,
                })
                {
                    for (int i = 0; i < branch.Childrens.Count - 1; i++)
                    {
                        var child1 = branch.Childrens[i];
                        var child2 = branch.Childrens[i + 1];

                        //Levar em consideração que esta no centro do TextWidth
                        var start = new SKPoint(child1.X + child1.TextWidth / 2, child1.Y);
                        var end = new SKPoint(child2.X + child2.TextWidth / 2, child2.Y);

                        // Desenha a linha entre os filhos
                        canvas.DrawLine(start, end, cardPaint);
                    }
                }
            }

            // Recursivamente desenha os filhos
            foreach (var child in branch.Childrens)
            {
                DrawTree(canvas, child, additionOffset);
            }
            return;

        }

        // Desenha as conexões para os filhos
        foreach (var child in branch.Childrens)
        {
            // A titled parent's line starts 12 below its baseline and ends 20 above the child's;
            // an untitled parent's line joins the two centers.
            if (branch.Title != "")
            {
                canvas.DrawLine(branch.X, branch.Y + (12), child.X, child.Y - (20), paint);
            }
            else
            {
                canvas.DrawLine(branch.X, branch.Y, child.X, child.Y, paint);
            }

            if (child.Additions != null)
            {
                // Addition labels stack 32 apart, starting a quarter of their total height above
                // the midpoint between parent and child. Example: parent Y 100, child Y 260 and
                // two additions give totalHeight 64 and labels at 164 and 196.
                var totalHeight = child.Additions.Count * 32; // Altura total de todos os nós
                var additionIndex = 0;

                foreach (var addition in child.Additions)
                {
                    // Calcula a posição vertical individual
                    var addY = ((branch.Y + child.Y) / 2) - (totalHeight * 0.25f) + (additionIndex * 32);

                    // Determina se `X - additionOffset` cabe na área visível
                    var isToLeft = branch.X - additionOffset > 0;

                    var addX = isToLeft
                        ? branch.X - additionOffset
                        : branch.X + additionOffset;

                    using var addPaint = new SKPaint
                    {
                        Color = SKColors.White,
                        IsAntialias = true,
                        TextSize = 14 * Density,
                        TextAlign = SKTextAlign.Center
                    };

                    var textBounds = new SKRect();
                    addPaint.MeasureText(addition.Title, ref textBounds);

                    var margin = 5f; // Margem entre o texto e a linha
                    float textX;

                    if (isToLeft)
                    {
                        // Se estiver no lado esquerdo, subtrai a largura do texto
                        textX = addX - textBounds.Width + margin;
                    }
                    else
                    {
                        // Caso contrário, adiciona a margem diretamente
                        textX = addX + margin;
                    }

                    // Puts the label's baseline a quarter of the text height below addY.
                    var textY = addY + textBounds.Height / 2 - (textBounds.Height / 4);

                    // Linhas curtas e diferenciadas
                    var lineLength = 40f; // Comprimento da linha

                    // The connecting line runs horizontally at addY, from the label side to the
                    // parent's X.
                    var lineStartX = isToLeft ? addX - lineLength : addX; // Ajusta para abrir do pai
                    var lineEndX = branch.X; // Alinha diretamente na borda do pai

                    // Linha curta para conectar os nós adicionais
                    canvas.DrawLine(
                        lineStartX, addY,
                        lineEndX, addY,
                        paint
                    );

                    // Desenha o texto com o fundo
                    DrawTextWithBackground(canvas, addition, addition.Title, textX, textY, branch.BackgroundColor, false);

                    additionIndex++;
                }


            }

            // Recursivamente desenha os filhos
            DrawTree(canvas, child, additionOffset);
        }
    }

    /// <summary>
    /// Recomputes the whole layout on every call, so changes to Root or to titles show at the next
    /// paint. The root is placed at the canvas's horizontal middle, one vertical spacing down.
    /// </summary>
    public void RenderTree(SKCanvas canvas, RootBranch root)
    {
        using var paint = new SKPaint
        {
            Color = SKColors.White,
            IsAntialias = true,
            TextSize = 14 * Density,
            TextAlign = SKTextAlign.Center
        };

        // Calcula posições antes de desenhar
        var verticalSpacing = 100 * Density;
        var horizontalSpacing = 50 * Density;

        CalculateNodeWidth(root, paint, horizontalSpacing);
        PositionNodes(root, canvas.DeviceClipBounds.MidX, verticalSpacing, horizontalSpacing);

        // On the first paint only, sets PanX so the root ends up centered; PanY is left as it is.
        if (!IsInitialPanDone)
        {
            PanX = -1f * (Root.X - (canvas.DeviceClipBounds.Width * .5f));
            IsInitialPanDone = true;
            canvas.Translate(PanX, PanY);
        }
        DrawTree(canvas, root);
    }

    /// <summary>
    /// Asks for a repaint; layout and drawing are both redone in the paint handler.
    /// </summary>
    public void Redraw()
    {
        NeedRedraw = true;
        Canvas.InvalidateSurface();
    }

    public new void InvalidateLayout()
    {
        base.InvalidateLayout();
    }

    /// <summary>
    /// Returns early when IsDisposable is false; otherwise detaches the canvas callbacks and
    /// disposes the whole branch tree before the base frame.
    /// </summary>
    public override void Dispose()
    {
        if (!IsDisposable) return;
        Canvas.OnPaintSurface = null;
        Canvas.OnTouched = null;
        Canvas.OnZoom = null;
        Root.Dispose();
        base.Dispose();
    }
}
