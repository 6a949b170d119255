/*
 * Lays out children from constraints and fixed sizes. Every member forwards to the factory
 * renderer cast to IAVConstraintLayout, and Childrens is the renderer's own list. Components are
 * added first, then positioned with one of four Constraint overloads: a fixed x/y point, a set of
 * directions, one direction with a constant, or AVConstraint objects that link two components.
 */
using Pelbedor;
using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// 要素の制約と固定サイズを持つViewが描画できる
    /// </summary>
    public class AVConstraintLayout : AVComponent, IAVConstraintLayout
    {
        ///<summary>
        /// Rendererから取得したIAVConstraintLayout
        ///</summary>
        private IAVConstraintLayout Renderer => (IAVConstraintLayout)base.Renderer!;

        ///<summary>
        /// Rendererから取得したChildrenens
        ///</summary>
        public List<IAVComponent> Childrens => Renderer.Childrens;

        ///<summary>
        /// クリップ設定
        ///</summary>
        public bool ClipToBounds { get => Renderer.ClipToBounds; set => Renderer.ClipToBounds = value; }

        ///<summary>
        /// 幅の指定
        ///</summary>
        public int WidthRequest { get => Renderer.WidthRequest; set => Renderer.WidthRequest = value; }

        ///<summary>
        /// 高さの指定
        ///</summary>
        public int HeightRequest { get => Renderer.HeightRequest; set => Renderer.HeightRequest = value; }

        /// <summary>
        /// The Renderer property casts the factory result to IAVConstraintLayout, so any other
        /// renderer type throws an InvalidCastException on first use.
        /// </summary>
        public AVConstraintLayout() : base(Instance.Factory.AVConstraintLayout())
        {
        }

        ///<summary>
        /// 要素を追加
        ///</summary>
        public void Add(AVComponent component) => Renderer.Add(component);

        ///<summary>
        /// 要素を削除
        ///</summary>
        ///<param name="component"></param>
        public void Remove(AVComponent component) => Renderer.Remove(component);

        ///<summary>
        /// 全ての要素をクリアする
        ///</summary>
        public void Clear() => Renderer.Clear();

        ///<summary>
        /// 要素の更新
        ///</summary>
        public void InvalidateLayout() => Renderer.InvalidateLayout();

        ///<summary>
        /// 要素を追加
        ///</summary>
        public void Add(params AVComponent[] components)
        {
            // Components are added in array order with one renderer call each, and an empty array
            // adds nothing.
            foreach (var component in components) Renderer.Add(component);
        }

        ///<summary>
        /// 制約を追加して変更する
        /// 変更するにはInvalidateLayoutを呼ぶ必要がある
        ///</summary>
        public void Constraint(AVComponent from, int x, int y) => Renderer.Constraint(from, x, y);

        ///<summary>
        /// 制約を追加して変更する
        /// 変更するにはInvalidateLayoutを呼ぶ必要がある
        ///</summary>
        public void Constraint(AVComponent from, params AVConstraints[] constraints) => Renderer.Constraint(from, constraints);

        ///<summary>
        /// 制約を追加して変更する
        /// 変更するにはInvalidateLayoutを呼ぶ必要がある
        ///</summary>
        public void Constraint(AVComponent from, AVConstraints constraints, int constant) => Renderer.Constraint(from, constraints, constant);

        ///<summary>
        /// 制約を追加して変更する
        /// 変更するにはInvalidateLayoutを呼ぶ必要がある
        ///</summary>
        public void Constraint(params AVConstraint[] constraints) => Renderer.Constraint(constraints);
    }
}
