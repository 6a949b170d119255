using Pelbedor.Core;

namespace Pelbedor.Components
{
    /// <summary>
    /// 二つの要素間の制約
    /// </summary>
    public class AVConstraint
    {
        /// <summary>
        ///  from が始点
        /// </summary>
        public AVComponent From { get; set; }

        /// <summary>
        /// toが終点
        /// </summary>
        public AVComponent To { get; set; }

        /// <summary>
        /// 制約の方向
        /// </summary>
        public AVConstraints[] Constraints { get; set; }

        /// <summary>
        /// Describes a relation from one component to another along the given directions; with no
        /// directions the array is empty.
        /// </summary>
        public AVConstraint(AVComponent from, AVComponent to, params AVConstraints[] constraints)
        {
            From = from;
            To = to;
            Constraints = constraints;
        }
    }
}
