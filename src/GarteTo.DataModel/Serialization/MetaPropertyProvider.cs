/*
 * Builds, at runtime, a subclass of MetaProperty for a reflected property whose GetValue, SetValue
 * and ShouldSerialize call that property's accessors through emitted IL rather than through
 * reflection. GetMetaProperty is the entry point: it checks a static cache, and on a miss
 * CreateMetaPropertyType defines a new type in the one dynamic module set up by the static
 * constructor, adds the constructor and whichever overrides the property allows, and instantiates
 * it with the PropertyInfo. The cache, module and name counter are static and shared by all
 * callers.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
namespace GarteTo.DataModel.Serialization {
    /// <summary>
    /// Provides instances of MetaProperty.
    /// </summary>
    [ExcludeDocumentation]
    public class MetaPropertyProvider {
        /// <summary>
        /// Maps "DeclaringTypeFullName+PropertyName" keys to the MetaProperty instance created for
        /// that property, so each property's type is generated once and its instance reused.
        /// </summary>
        private static Hashtable metaProperties = new Hashtable();
        private static AssemblyBuilder assembly = null;
        private static ModuleBuilder module = null;
        /// <summary>
        /// Appended to every generated type name so names stay distinct within the module even when
        /// two properties give the same short type name plus property name, for example a
        /// Table.Name property yielding "Dynamic.TableNameMetaProperty1".
        /// </summary>
        private static int count = 0;
        static MetaPropertyProvider() {
            AppDomain domain = Thread.GetDomain();
            AssemblyName name = new AssemblyName();
            name.Name = "DynamicMetaProperties";
            // Run access keeps the generated assembly in memory only; it is never written to disk.
            assembly = domain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);
            module = assembly.DefineDynamicModule("DynamicMetaProperties");
        }

        /// <summary>
        /// The constructor takes one PropertyInfo and forwards it to MetaProperty's PropertyInfo
        /// constructor; GetMetaProperty depends on this signature when it calls
        /// Activator.CreateInstance.
        /// </summary>
        private static void CreateConstructor(TypeBuilder type) {
            ConstructorBuilder constructor = type.DefineConstructor(
                MethodAttributes.Public | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
                CallingConventions.Standard, new Type[] { typeof(PropertyInfo) });
            constructor.DefineParameter(1, ParameterAttributes.None, "info");
            ILGenerator il = constructor.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Call, typeof(MetaProperty).GetConstructor(new Type[] { typeof(PropertyInfo) }));
            il.Emit(OpCodes.Ret);
        }

        private static void CreateGetValue(TypeBuilder type, PropertyInfo property) {
            MethodBuilder methodBuilder = type.DefineMethod("GetValue",
                MethodAttributes.Public | MethodAttributes.Virtual,
                typeof(object), new Type[] { typeof(object) });
            methodBuilder.DefineParameter(1, ParameterAttributes.None, "obj");
            ILGenerator il = methodBuilder.GetILGenerator();
            il.Emit(OpCodes.Ldarg_1);
            // Castclass throws if obj is not an instance of the declaring type; the getter result
            // is boxed below for value types so it fits the object return type.
            il.Emit(OpCodes.Castclass, property.DeclaringType);
            il.EmitCall(OpCodes.Callvirt, property.GetGetMethod(), null);
            if (property.PropertyType.IsValueType)
                il.Emit(OpCodes.Box, property.PropertyType);
            il.Emit(OpCodes.Ret);
        }

        private static void CreateSetValue(TypeBuilder type, PropertyInfo property) {
            MethodBuilder methodBuilder = type.DefineMethod("SetValue",
                MethodAttributes.Public | MethodAttributes.Virtual,
                null, new Type[] { typeof(object), typeof(object) });
            methodBuilder.DefineParameter(1, ParameterAttributes.None, "obj");
            methodBuilder.DefineParameter(2, ParameterAttributes.None, "value");
            ILGenerator il = methodBuilder.GetILGenerator();
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Castclass, property.DeclaringType);
            il.Emit(OpCodes.Ldarg_2);
            // A value type is unboxed and copied out with Ldobj, while a reference type passes
            // Isinst, which turns a value of the wrong type into null before the setter runs.
            if (property.PropertyType.IsValueType) {
                il.Emit(OpCodes.Unbox, property.PropertyType);
                il.Emit(OpCodes.Ldobj, property.PropertyType);
            }
            else
                il.Emit(OpCodes.Isinst, property.PropertyType);
            il.EmitCall(OpCodes.Callvirt, property.GetSetMethod(), null);
            il.Emit(OpCodes.Ret);
        }

        private static void CreateShouldSerialize(TypeBuilder type, PropertyInfo property) {
            // Looks for a public ShouldSerializeX method on the declaring type; without one no
            // ShouldSerialize override is emitted and MetaProperty's own member is left in place.
            MethodInfo shouldSerializeMethod = property.DeclaringType.GetMethod("ShouldSerialize" + property.Name);
            if (shouldSerializeMethod != null) {
                MethodBuilder methodBuilder = type.DefineMethod("ShouldSerialize",
                    MethodAttributes.Public | MethodAttributes.Virtual,
                    typeof(bool), new Type[] { typeof(object) });
                methodBuilder.DefineParameter(1, ParameterAttributes.None, "obj");
                ILGenerator il = methodBuilder.GetILGenerator();
                il.Emit(OpCodes.Ldarg_1);
                il.Emit(OpCodes.Castclass, property.DeclaringType);
                il.EmitCall(OpCodes.Callvirt, shouldSerializeMethod, null);
                il.Emit(OpCodes.Ret);
            }
        }

        private static Type CreateMetaPropertyType(PropertyInfo property, string typeName) {
            TypeBuilder typeBuilder = module.DefineType(typeName, TypeAttributes.Public, typeof(MetaProperty), PackingSize.Unspecified);
            CreateConstructor(typeBuilder);
            // A read-only property gets no SetValue override and a write-only one gets no GetValue
            // override, so those calls stay with MetaProperty's members.
            if (property.CanRead)
                CreateGetValue(typeBuilder, property);
            if (property.CanWrite)
                CreateSetValue(typeBuilder, property);
            CreateShouldSerialize(typeBuilder, property);
            // CreateType seals the definition; the builder cannot be changed afterwards.
            return typeBuilder.CreateType();
        }

        /// <summary>
        /// Returns instance of MetaProperty for specified Property.
        /// </summary>
        /// <param name="property">PropertyInfo instance.</param>
        /// <returns></returns>
        public static MetaProperty GetMetaProperty(PropertyInfo property) {
            // The key uses the declaring type's full name, so identically named properties on
            // different types get separate entries.
            string key = property.DeclaringType.FullName + "+" + property.Name;
            MetaProperty metaProperty = (MetaProperty)metaProperties[key];
            // On a miss the counter is bumped before naming so the new type name is unique.
            if (metaProperty == null) {
                count++;
                Type type = CreateMetaPropertyType(property, "Dynamic." + property.DeclaringType.Name + property.Name + "MetaProperty" + count);
                metaProperty = (MetaProperty)Activator.CreateInstance(type, new object[] { property });
                metaProperties.Add(key, metaProperty);
            }
            return metaProperty;
        }
    }
}
