/*
 * Reflection helpers that read, write, copy and compare an object's members by name. UpdateData
 * and IsSameContent pick names the same way: every public property of the second object, or the
 * white list instead, minus black-listed names. Each name is then handled inside its own try, so
 * one bad property is skipped unless throwExceptionOnFails is set. The member-probing methods
 * default to instance, public and non-public members, and the Get and Set methods check existence
 * first. The rest turn property values into JSON text or getter expressions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;

using xExceptions.Models;
using xExceptions.Constants;

using xCommons.Extensions;

namespace xCommons.Extensions
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Returns the same flags the other methods use as their default; static members are left
        /// out.
        /// </summary>
        public static BindingFlags GetDefaultBindingFlag()
        {
            var bindingAttr = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return bindingAttr;
        }

        /// <summary>
        /// Copies property values from updateWith onto source in place and returns source.
        /// Properties already set before a failure stay set.
        /// </summary>
        public static T UpdateData<T, D>(this T source,
                                        D updateWith,
                                        ICollection<string> propertyWhiteList = null,
                                        ICollection<string> propertyBlackList = null,
                                        ICollection<KeyValuePair<string, Func<D, object>>> propertyValueProviders = null,
                                        bool updateWithNullOrEmptyValues = false,
                                        bool throwExceptionOnFails = false)
            where T : class
            where D : class
        {
            var hasWhiteList = propertyWhiteList.HasChild();
            var hasBlackList = propertyBlackList.HasChild();
            var hasValueProvider = propertyValueProviders.HasChild();

            // Candidate names come from the runtime type of updateWith, not from T or D.
            var allPropsNames = updateWith
                                .GetType()
                                .GetProperties()
                                .Select(prop => prop.Name);

            // A white list replaces the candidates outright, so its names need not exist on either
            // object; such names fail inside the try below. Example: white list A, B, C with black
            // list B leaves A and C.
            var fitPropsNames = !hasWhiteList ? allPropsNames : propertyWhiteList;
            if (hasBlackList)
            {
                fitPropsNames = fitPropsNames.Where(propName => !(propertyBlackList).Contains(propName));
            }

            fitPropsNames
                .ToList()
                .ForEach(propName =>
                {
                    try
                    {
                        // Looked up on source's runtime type with public flags. If the property is
                        // absent, sourceProp is null and GetValue throws into the catch.
                        var sourceProp = source
                                        .GetType()
                                        .GetProperty(propName);
                        var sourcePropValue = sourceProp.GetValue(source);
                        var sourcePropValueType = sourcePropValue.IsNull() ? null : sourcePropValue.GetType();

                        var updateWithProp = updateWith
                                            .GetType()
                                            .GetProperty(propName);
                        var updateWithPropValue = updateWithProp.GetValue(updateWith);
                        var updateWithPropValueType = updateWithPropValue.IsNull() ? null : (updateWithPropValue).GetType();

                        // Only the first provider whose key equals the name is used. When none
                        // matches, FirstOrDefault yields a default pair whose Value is null.
                        var propValueProvider = hasValueProvider ?
                                        propertyValueProviders.FirstOrDefault(p => p.Key == propName).Value : null;

                        // Choice order is: the provider result (even a null one), then the source
                        // value when the update value is null, then the update value. Example:
                        // source Name "a" and update Name null give "a" with the flag false, and
                        // null with it true.
                        var newValue = (!propValueProvider.IsNull()) ?
                                            propValueProvider.Invoke(updateWith) :
                                            (updateWithPropValue.IsNull() && !updateWithNullOrEmptyValues) ? sourcePropValue : updateWithPropValue;

                        var newValueType = newValue.IsNull() ? null : newValue.GetType();
                        // Nullable properties are unwrapped so the conversion targets the
                        // underlying type. For example, a long 5 written to an int? property
                        // becomes ChangeType(5L, int), which gives 5.
                        var propType = Nullable.GetUnderlyingType(sourceProp.PropertyType) ?? sourceProp.PropertyType;

                        // Values that IsCollectionType accepts are assigned as they are. All
                        // others go through Convert.ChangeType, which throws for values it cannot
                        // convert, such as "abc" into an int, and that throw lands in the catch.
                        var _newValue = newValue == null ? null :
                            !newValueType.IsCollectionType() ? Convert.ChangeType(newValue, propType) : newValue;

                        sourceProp.SetValue(source, _newValue);
                    }
                    catch (Exception ex)
                    {
                        // With throwExceptionOnFails, the first failing property ends the loop and
                        // the exception leaves the method; otherwise that property keeps its value
                        // and the next name is tried.
                        if (throwExceptionOnFails)
                        {
                            throw ex;
                        }
                    }
                });

            return source;
        }


        /// <summary>
        /// Matches the exact, case-sensitive name among the properties that bindingAttr selects.
        /// </summary>
        public static bool HasProperty<T>(this T source,
                                        string property,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            where T : class
        {
            var _has = source
                    .GetType()
                    .GetProperties(bindingAttr)
                    .Any(prop => (prop.Name == property));

            return _has;
        }

        public static bool HasField<T>(this T source,
                                        string field,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            where T : class
        {
            var _has = source
                .GetType()
                .GetFields(bindingAttr)
                .Any(fld => fld.Name == field);

            return _has;
        }

        /// <summary>
        /// Matches by name only, so any overload, or an accessor name such as get_Name, counts.
        /// </summary>
        public static bool HasMethod<T>(this T source,
                                        string method,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            where T : class
        {
            var _has = source
                .GetType()
                .GetMethods(bindingAttr)
                .Any(mthd => mthd.Name == method);

            return _has;
        }

        /// <summary>
        /// T has no class constraint, so a struct is boxed and read the same way; a null source
        /// throws.
        /// </summary>
        public static string[] GetPropertiesNames<T>(this T source,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var _propsNames = source.GetType().GetProperties(bindingAttr)
                                    .Select(p => p.Name)
                                    .ToArray();
            return _propsNames;
        }

        public static string[] GetFieldsNames<T>(this T source,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var _fieldsNames = source.GetType().GetFields(bindingAttr)
                                    .Select(p => p.Name)
                                    .ToArray();
            return _fieldsNames;
        }

        /// <summary>
        /// With the default flags, the result includes property accessors and methods inherited
        /// from object, and an overloaded name appears once per overload.
        /// </summary>
        public static string[] GetMethodsNames<T>(this T source,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var _methodsNames = source.GetType().GetMethods(bindingAttr)
                                    .Select(p => p.Name)
                                    .ToArray();
            return _methodsNames;
        }

        public static string[] GetMembersNames<T>(this T source,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            var _membersNames = source.GetType().GetMembers(bindingAttr)
                                    .Select(p => p.Name)
                                    .ToArray();
            return _membersNames;
        }

        /// <summary>
        /// Returns default(TProp) when the property is missing. The cast must match the stored
        /// type: an int property read as long throws InvalidCastException, and a null value read as
        /// a value type throws NullReferenceException.
        /// </summary>
        public static TProp GetProperty<T, TProp>(this T source,
                                        string property,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            where T : class
        {
            var propertyValue = default(TProp);

            var _hasProperty = source.HasProperty(property, bindingAttr);
            if (_hasProperty)
            {
                var prop = source.GetType().GetProperty(property, bindingAttr);

                var value = prop.GetValue(source);
                propertyValue = (TProp)value;
            }

            return propertyValue;
        }

        public static TField GetField<T, TField>(this T source,
                                        string field,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            where T : class
        {
            var fieldValue = default(TField);

            var _hasField = source.HasField(field, bindingAttr);
            if (_hasField)
            {
                var fld = source.GetType().GetField(field, bindingAttr);

                var value = fld.GetValue(source);
                fieldValue = (TField)value;
            }

            return fieldValue;
        }

        /// <summary>
        /// Returns false when the property is missing or SetValue throws, for example on a get-only
        /// property or a value of the wrong type.
        /// </summary>
        public static bool SetProperty<T, TProp>(this T source,
                                        string property,
                                        TProp value,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            where T : class
        {
            var isSet = source.HasProperty(property, bindingAttr);
            if (!isSet)
            { return isSet; }

            var prop = source.GetType().GetProperty(property, bindingAttr);
            try
            {
                isSet = true;
                prop.SetValue(source, value);

            }
            catch
            {
                isSet = false;
            }

            return isSet;
        }

        public static bool SetField<T, TField>(this T source,
                                        string field,
                                        TField value,
                                        BindingFlags bindingAttr = (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            where T : class
        {
            var isSet = source.HasField(field, bindingAttr);
            if (!isSet)
            { return isSet; }

            var fld = source.GetType().GetField(field, bindingAttr);
            try
            {
                isSet = true;
                fld.SetValue(source, value);
            }
            catch
            {
                isSet = false;
            }

            return isSet;
        }

        /// <summary>
        /// True when every selected property compares equal. A checker, when present, receives both
        /// whole objects. Example: source A=1, B=2 and dest A=1, B=3 give false, or true with B
        /// black-listed.
        /// </summary>
        public static bool IsSameContent<T, D>(this T source,
                                        D dest,
                                        ICollection<string> propertyWhiteList = null,
                                        ICollection<string> propertyBlackList = null,
                                        ICollection<KeyValuePair<string, Func<T, D, bool>>> propertyValueCheckers = null,
                                        bool throwExceptionOnFails = false)
            where T : class
            where D : class
        {
            var hasWhiteList = propertyWhiteList.HasChild();
            var hasBlackList = propertyBlackList.HasChild();
            var hasCheckerProvider = propertyValueCheckers.HasChild();

            var allPropsNames = dest
                                .GetType()
                                .GetProperties()
                                .Select(prop => prop.Name);

            var fitPropsNames = !hasWhiteList ? allPropsNames : propertyWhiteList;
            if (hasBlackList)
            {
                fitPropsNames = fitPropsNames.Where(propName => !(propertyBlackList).Contains(propName));
            }
            var anyPropDoesntHaveSameValue = false;
            fitPropsNames
                .ToList()
                .ForEach(propName =>
                {
                    try
                    {
                        // If source lacks the property, reading it throws; unless
                        // throwExceptionOnFails is set, that name then counts as equal.
                        var sourceProp = source.GetType().GetProperty(propName);
                        var destProp = dest.GetType().GetProperty(propName);

                        var hasSourceProp = true;
                        var _propertyValueCheck = false;

                        var hasValueChecker = hasCheckerProvider && propertyValueCheckers.Any(p => p.Key == propName);
                        if (hasValueChecker)
                        {
                            var check = propertyValueCheckers.FirstOrDefault(p => p.Key == propName).Value;
                            _propertyValueCheck = check(source, dest);
                        }
                        else
                        {
                            // Compares boxed values, so int 1 and long 1 differ, and types without
                            // an Equals override compare by identity.
                            _propertyValueCheck = object.Equals(sourceProp.GetValue(source), destProp.GetValue(dest));
                        }

                        if (!hasSourceProp || !_propertyValueCheck)
                        {
                            anyPropDoesntHaveSameValue = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (throwExceptionOnFails)
                        {
                            throw ex;
                        }
                    }
                });

            var result = !anyPropDoesntHaveSameValue;
            return result;
        }

        /// <summary>
        /// True only for generic types whose definition is exactly one of the five listed; arrays,
        /// string, Dictionary and IList&lt;T&gt; give false.
        /// </summary>
        public static bool IsCollectionType(this Type source)
        {
            if (null == source || (!source.IsGenericType))
            {
                return false;
            }

            var type = source.GetGenericTypeDefinition();
            var isCollectionType = false
                                || type == typeof(List<>)
                                || type == typeof(HashSet<>)
                                || type == typeof(System.Collections.ObjectModel.Collection<>)
                                || type == typeof(ICollection<>)
                                || type == typeof(IEnumerable<>)
                                ;
            return isCollectionType;
        }

        /// <summary>
        /// Passes the values of all public properties, without their names, to ToJSON as one
        /// sequence.
        /// </summary>
        public static string GetPropValues<T>(this T item)
            where T : class
        {
            var props = item.GetType().GetProperties();
            var values = props.Select(p => p.GetValue(item));
            var jsonValues = values.ToJSON();
            return jsonValues;
        }
        /// <summary>
        /// Substring search over the normalized text, so part of any value matches; for example "1"
        /// matches a property holding 10.
        /// </summary>
        public static bool PropValuesContains<T>(this T item, string value)
            where T : class
        {
            var jsonValues = item.GetPropValues();
            var jsonNormalValues = jsonValues.ToNormalString();

            var normalValue = value.ToNormalString();
            return jsonNormalValues.Contains(normalValue);
        }

        /// <summary>
        /// Each expression looks its property up by name on its argument's runtime type when run,
        /// and returns the value boxed. A null item gives null; two properties sharing a name make
        /// Add throw.
        /// </summary>
        public static IDictionary<string, Expression<Func<T, object>>> GetDefaultColumnsMap<T>(this T item)
            where T : class
        {
            if (item.IsNull()) { return default; }

            var columnsMap = new Dictionary<string, Expression<Func<T, object>>>();
            var props = item.GetType().GetProperties();
            foreach (var prop in props)
            {
                columnsMap
                   .Add(prop.Name,
                         (t) => t.GetType().GetProperty(prop.Name).GetValue(t, null));
            }
            return columnsMap;
        }

        /// <summary>
        /// Maps each public property name to the ToJSON text of its value; a null item gives null.
        /// </summary>
        public static IDictionary<string, string> GetPropValuesDictionary<T>(this T item)
            where T : class
        {
            if (item.IsNull()) { return default; }

            var valuesAsDictionary = new Dictionary<string, string>();
            var props = item.GetType().GetProperties();
            foreach (var prop in props)
            {
                var propName = prop.Name;
                var propVal = prop.GetValue(item);
                valuesAsDictionary
                    .Add(propName, propVal.ToJSON());
            }
            return valuesAsDictionary;
        }
    }
}
