namespace Briraria.Platform.Search.Indexer.Services.Components.Metadata
{
    using Briraria.Platform.ConfigurationManager;
    using Briraria.Platform.Search.Indexer.Services.Common;
    using Newtonsoft.Json;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Метаданные полнотекстового индекса.
    /// </summary>
    [Serializable]
    public class SourceMetadata
    {
        [XmlAttribute("version")]
        public string Version { get; set; }

        [XmlElement("Entity")]
        public Entity[] Entities { get; set; }

        /// <summary>
        /// Сущность для построения полнотекстового индекса
        /// </summary>
        [Serializable]
        [SerializeConfigurationValue]
        public class Entity : IEquatable<Entity>
        {
            /// <summary>
            /// Имя сущности в поисковом индексе
            /// </summary>
            [XmlAttribute("name")]
            public string Name { get; set; }
            /// <summary>
            /// Имя сущности в источнике данных
            /// </summary>
            [XmlAttribute("nameInSource")]
            public string NameInSource { get; set; }

            /// <summary>
            /// Идентификатор сущности
            /// </summary>
            [XmlAttribute("typeId")]
            public Guid TypeId { get; set; }

            /// <summary>
            /// Список свойств сущности
            /// </summary>
            [XmlElement("Property")]
            public Property[] Properties { get; set; }

            /// <summary>
            /// Родительская (корнеая) сущность в поисковом индексе?
            /// </summary>
            [XmlAttribute("isRoot")]
            public bool IsRoot { get; set; }

            [XmlAttribute("refresh")]
            public bool Refresh { get; set; }
            
            /// <summary>
            /// Entities are equal by TypeId alone.
            /// </summary>
            public bool Equals(Entity other)
                => !(other is null) && (ReferenceEquals(this, other) || TypeId.Equals(other.TypeId));

            public override bool Equals(object obj)
                => !(obj is null) && (ReferenceEquals(this, obj) || obj.GetType() == GetType() && Equals((Entity) obj));

            public override int GetHashCode()
                => TypeId.GetHashCode();
        }

        /// <summary>
        /// Свойство сущности
        /// </summary>
        [Serializable]
        public class Property
        {
            /// <summary>
            /// Имя свойства в сущности
            /// </summary>
            [XmlAttribute("name")]
            public string Name { get; set; }
            
            [XmlAttribute("newName")]
            public string NewName { get; set; }

            /// <summary>
            /// Свойство является ключевым?
            /// </summary>
            [XmlAttribute("isPrimaryKey")]
            public bool IsPrimaryKey { get; set; }

            /// <summary>
            /// Тип свойства
            /// </summary>
            [XmlAttribute("type")]
            public PropertyType Type { get; set; }

            /// <summary>
            /// Из свойства можно собрать некоторый массив объектов или одно свойство является таким массивом?
            /// </summary>
            [XmlAttribute("isArray")]
            public bool IsArray { get; set; }

            [XmlElement]
            public EntityParams EntityParams { get; set; }

            [XmlElement]
            public CustomParams CustomParams { get; set; }

            /// <summary>
            /// A blank NewName falls back to Name.
            /// </summary>
            public string GetName
                => string.IsNullOrWhiteSpace(NewName) ? Name : NewName;
            
            [XmlAttribute("indexes")]
            public string[] Indexes { get; set; }

            [XmlElement("SearchMode", IsNullable = true)]
            [JsonProperty("searchMode", NullValueHandling = NullValueHandling.Ignore)]
            public SearchMode? SearchModeForXml { get; set; }
            
            /// <summary>
            /// When no mode is serialized, a blob property defaults to Text and any other property
            /// defaults to Classif.
            /// </summary>
            [XmlIgnore]
            [JsonIgnore]
            public SearchMode SearchMode
                => SearchModeForXml ?? (IsBlob ? SearchMode.Text : SearchMode.Classif);
            
            /// <summary>
            /// A Custom property with no custom type, or with the DataFileInfo type, is treated as
            /// a blob just like a Handle.
            /// </summary>
            [XmlIgnore]
            [JsonIgnore]
            public bool IsBlob
                => Type == PropertyType.Handle ||
                   (Type == PropertyType.Custom &&
                    (string.IsNullOrEmpty(CustomParams?.CustomType) ||
                     CustomParams.CustomType == typeof(DataFileInfo).FullName));
        }

        /// <summary>
        /// Описание связи сущностей
        /// </summary>
        [Serializable]
        public class Key
        {
            /// <summary>
            /// Ссылка на свойство в текущей сущности, в которой указано свойство с идентификаторами
            /// для формирования запроса получения записей для вложенной сущности
            /// </summary>
            [XmlAttribute("propertyName")]
            public string PropertyName { get; set; }

            /// <summary>
            /// Ссылка на свойство во вложенной сущности,
            /// по которому мы фильтруем записи, после чего отдаем совокупность вложенных записей, удовлетворяющих условию.
            /// </summary>
            [XmlAttribute("entityPropertyName")]
            public string EntityPropertyName { get; set; }
        }

        /// <summary>
        /// Доп. параметры для вложенных сущностей
        /// </summary>
        [Serializable]
        public class EntityParams
        {
            /// <summary>
            /// Имя вложенной сущности
            /// </summary>
            [XmlAttribute("name")]
            public string Name { get; set; }

            [XmlAttribute("custom")]
            public bool Custom { get; set; }

            /// <summary>
            /// В случае, если сущность состоит только из идентичного набора данных, т.е. например это
            /// записи синхронизации полей сущности. В этом случае мы будем заполнять в сущности только свойства
            /// составляющие вложенную сущность. Она тогда ни когда не будет являться полноценным документом полнотекстового индекса, но 
            /// с её помощью можно будет сделать более преобразованный вывод пользователю в момент поиска.
            /// Однако в случае её отображения пользователю это будет полноценный экземпляр этой сущности на основании указанных так или иначе в свойствах полей.
            /// </summary>
            [XmlAttribute("getFieldsInsteadEntity")]
            public bool GetFieldsInsteadEntity { get; set; }

            /// <summary>
            /// Ключы для связи сущностей.
            /// </summary>
            /// <remarks>Пример такой связи получить Функции для группы функций или группу функцией для функции</remarks>
            [XmlElement("Key")]
            public Key[] Keys { get; set; }
        }

        /// <summary>
        /// Доп. параметры для кастомного типа
        /// </summary>
        [Serializable]
        public class CustomParams
        {
            [XmlAttribute("customType")]
            public string CustomType { get; set; }
        }

        /// <summary>
        /// Режим поиска для колонки
        /// </summary>
        public enum SearchMode
        {
            /// <summary>
            /// Является ли индекс полнотекстовым
            /// </summary>
            [XmlEnum("text")] Text, 
            /// <summary>
            /// Битовая маска для проверки вхождения значения в список классификаторов
            /// </summary>
            [XmlEnum("classif")]Classif
        }

        public enum PropertyType
        {
            [XmlEnum("primitive")]
            Primitive,
            [XmlEnum("entity")]
            Entity,
            [XmlEnum("custom")]
            Custom,
            [XmlEnum("handle")]
            Handle
        }
    }
}
