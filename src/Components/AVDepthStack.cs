using Pelbedor.Core;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelbedor.Components
{
    public class AVDepthStack : AVComponent, IAVDepthStack, IEnumerable<IAVComponent>
    {
        /// <summary>
        /// Every member goes through this cast. If there is no renderer it yields null. If the base
        /// renderer is not an IAVDepthStack, the cast throws InvalidCastException.
        /// </summary>
        private new IAVDepthStack? Renderer => (IAVDepthStack?)base.Renderer;

        /// <summary>
        /// Radio de los bordes redondeados
        /// </summary>
        public int CornerRadius { get => Renderer.CornerRadius; set => Renderer.CornerRadius = value; }

        /// <summary>
        /// Espaciado para los widgets contenidos en el <see cref="AVDepthStack"/>
        /// </summary>
        public Thickness Padding { get => Renderer.Padding; set => Renderer.Padding = value; }

        /// <summary>
        /// Colección interna para los widgets contenidos en el <see cref="AVDepthStack"/>
        /// </summary>
        public List<IAVComponent> Childrens => Renderer.Childrens;

        /// <summary>
        /// Esquinas que se desplegaran fuera de los limites del contenedor, cada esquina <see cref="Corner"/> que se encuentre a está activa automáticamente
        /// se desplegará.
        /// </summary>
        public Corner[] ActiveCorners
        {
            get => Renderer.ActiveCorners;
            set => Renderer.ActiveCorners = value;
        }

        /// <summary>
        /// Define si el <see cref="AVDepthStack"/> debe limitar a sus hijos al(los) borde(s).
        /// </summary>
        public bool ClipToBounds { get => Renderer.ClipToBounds; set => Renderer.ClipToBounds = value; }

        /// <summary>
        /// Posición horizontal del <see cref="AVDepthStack"/>.
        /// </summary>
        public double X => Renderer.X;

        /// <summary>
        /// Posición vertical del <see cref="AVDepthStack"/>.
        /// </summary>
        public double Y => Renderer.Y;

        /// <summary>
        /// Grosor del borde del <see cref="AVDepthStack"/>.
        /// </summary>
        public int BorderThickness
        {
            // Getters have no null guard, so reading without a renderer throws
            // NullReferenceException.
            get => Renderer.BorderThickness;
            set
            {
                // Without a renderer the value is dropped silently, not stored for later.
                if (Renderer != null)
                {
                    Renderer.BorderThickness = value;
                }
            }
        }

        /// <summary>
        /// Color del borde del <see cref="AVDepthStack"/>.
        /// </summary>
        public AVColor BorderColor
        {
            get => Renderer.BorderColor;
            set
            {
                if (Renderer != null)
                {
                    Renderer.BorderColor = value;
                }
            }
        }

        /// <summary>
        /// Inicializa un nuevo <see cref="AVDepthStack"/> para agrupar de forma superpuesta a diversos componentes.
        /// </summary>
        /// <param name="components">Componentes que se agregaran al <see cref="AVDepthStack"/>.</param>
        public AVDepthStack(params AVComponent[] components) : base(Pelbedor.Instance.Factory.AVDepthStack())
        {
            // The base constructor has already obtained the renderer from the factory, so Add
            // reaches it. Array covariance lets the AVComponent[] pass as the params array itself
            // rather than as a single element.
            Add(components);
        }

        /// <summary>
        /// Remueve a todos los componentes Padres e Hijos del <see cref="AVDepthStack"/>.
        /// </summary>
        public void Clear()
        {
            Renderer?.Clear();
        }

        /// <summary>
        /// Agrega los componentes especificados a la colección.
        /// </summary>
        /// <param name="views">Componentes que se agregaran al <see cref="AVDepthStack"/>.</param>
        public void Add(params IAVComponent[] views)
        {
            Renderer?.Add(views);
        }

        /// <summary>
        /// Remueve el componente especificado de la colección interna.
        /// </summary>
        /// <param name="component">Componente a remover.</param>
        public void Remove(IAVComponent component)
        {
            Renderer?.Remove(component);
        }

        /// <summary>
        /// Eliminar el componente mediante su index especificado.
        /// </summary>
        /// <param name="index">Index del componente a eliminar.</param>

        public void RemoveAt(int index)
        {
            Renderer?.RemoveAt(index);
        }

        /// <summary>
        /// Inserta un nuevo componente en el <see cref="AVDepthStack"/> en la posición especificada
        ///  <br/> El cual tendrá visibilidad sobre los componentes de la posición anterior.
        /// </summary>
        /// <param name="component">Componente a insertar.</param>
        /// <param name="index">Index en el que se agregara el componente en la colección y la posición visual.</param>
        public void Insert(AVComponent component, int index)
        {
            Renderer?.Insert(component, index);
        }

        /// <summary>
        /// Obliga a recalcular los limites del <see cref="AVDepthStack"/> en su próximo dibujado.
        /// </summary>
        public void InvalidateLayout()
        {
            Renderer?.InvalidateLayout();
        }

        /// <summary>
        /// This hides the base enumerator. It walks the renderer's live child list, so adding or
        /// removing children inside a foreach throws InvalidOperationException.
        /// </summary>
        public new IEnumerator<IAVComponent> GetEnumerator()
        {
            return Childrens.GetEnumerator();
        }

        /// <summary>
        /// The non-generic form forwards here so both kinds of foreach see the same children.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Modifica la separación de los componentes a sus límites.
        /// </summary>
        /// <param name="thickness">Valores de espaciado a utilizar.</param>
        /// <returns>Regresa la propia instancia del <see cref="AVDepthStack"/>.</returns>
        public AVDepthStack SetPadding(Thickness thickness)
        {
            Padding = thickness;
            // Returning the instance allows chained calls, e.g. new AVDepthStack(a,
            // b).SetPadding(t).
            return this;
        }
    }
}
