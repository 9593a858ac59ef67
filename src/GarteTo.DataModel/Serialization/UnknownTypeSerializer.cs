using System;
using System.Xml;
using System.Diagnostics.CodeAnalysis;
namespace GarteTo.DataModel.Serialization {
    /// <summary>
    /// Serializer that can determine suitable serializer if object type unknown.
    /// </summary>
    [ExcludeDocumentation]
    public class UnknownTypeSerializer : XSerializer {
        /// <summary>
        /// Deserializes target object from XmlReader.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="reader">XmlReader object.</param>
        /// <param name="type">Type of deserialized element.</param>
        /// <param name="manager">XSerializationManager object.</param>
        public override void Deserialize(ref object target, XmlReader reader, Type type, XSerializationManager manager) {
            // The "type" attribute carries the concrete type name written with the object; lookup
            // is deferred to load time because the declared type is not enough.
            Type realType = TypeUtilities.FindType(reader.GetAttribute("type"));
            if (realType == null)
                throw ExceptionBuilder.UnknownObjectExceptions.UnknownType();
            // Looked up by the real type, not the declared one, so the converter matches the
            // concrete object.
            MetaType meta_ = XSerializationManager.GetMetaType(realType);
            XSerializer serializer = XSerializationManager.GetSerializer(realType);
            // Attribute-mode types store their whole value in a single "value" attribute on this
            // element, so the reader must not be handed to an element deserializer.
            if (serializer.GetSerializeMode() == XSerializeMode.Attribute)
                target = serializer.DeserializeFromAttribute(reader.GetAttribute("value"), meta_.Converter);
            else
                serializer.Deserialize(ref target, reader, realType, manager);
        }
        /// <summary>
        /// Serialize object into XmlWriter.
        /// </summary>
        /// <param name="target">Target object.</param>
        /// <param name="writer">XmlWriter object.</param>
        /// <param name="manager">XSerializationManager object.</param>
        public override void Serialize(object target, XmlWriter writer, XSerializationManager manager) {
            // Uses the runtime type of target; a null target throws here.
            XSerializer serializer = XSerializationManager.GetSerializer(target.GetType());
            MetaType meta_ = XSerializationManager.GetMetaType(target.GetType());
            // Must mirror Deserialize: attribute-mode values go to "value", everything else is
            // written as child content.
            if (serializer.GetSerializeMode() == XSerializeMode.Attribute)
                writer.WriteAttributeString("value", serializer.SerializeToAttribute(target, meta_.Converter));
            else
                serializer.Serialize(target, writer, manager);
        }
        /// <summary>
        /// Returns serialize mode.
        /// </summary>
        /// <returns>Serialize mode.</returns>
        public override XSerializeMode GetSerializeMode() {
            // Always element mode, because the wrapper needs its own element to hold the "type"
            // attribute.
            return XSerializeMode.Element;
        }
    }
}
