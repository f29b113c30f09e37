using System;

namespace Core.Json
{
    /// <summary>
    /// At most once per class or interface. AllowNullItems is false unless it is set by the bool
    /// constructor or by the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
    internal sealed class CollectionAttribute : JsonAttributeBase
    {
        private bool _allowNullItems;

        /// <summary>
        /// Создает экземпляр <see cref="CollectionAttribute"/>.
        /// </summary>
        public CollectionAttribute()
        {
        }

        /// <summary>
        /// Создает экземпляр <see cref="CollectionAttribute"/> с указанным
        /// значением, разрешающим <c>null</c> для элементов массива.
        /// </summary>
        public CollectionAttribute(bool allowNullItems)
        {
            _allowNullItems = allowNullItems;
        }

        /// <summary>
        /// Создает экземпляр <see cref="CollectionAttribute"/> с указанным идентификатором.
        /// </summary>
        public CollectionAttribute(string id) : base(id)
        {
        }

        /// <summary>
        /// Возвращает или устанавливает значение, разрешающие <c>null</c> для элементов массива.
        /// </summary>
        public bool AllowNullItems
        {
            // Backed by a plain field, so the string-id constructor leaves it false.
            get { return _allowNullItems; }
            set { _allowNullItems = value; }
        }
    }

    /// <summary>
    /// Can appear once per constructor and carries no data. OptionalPermissionResult puts it on its
    /// private constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false)]
    internal sealed class ConstructorMarkerAttribute : Attribute
    {
        /// <summary>
        /// Создает экземпляр <see cref="ConstructorMarkerAttribute"/>.
        /// </summary>
        public ConstructorMarkerAttribute()
        {
        }
    }
}
