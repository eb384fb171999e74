/*
 * Lets WCF REST operations take nullable query-string parameters. The converter unwraps
 * Nullable<T> to T both when asked whether it can convert and when parsing, and turns a missing or
 * empty value into null. The behavior gives each operation a new converter, and the configuration
 * element lets the behavior be registered by name in Web.config.
 */
using System;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Cart.Wcf
{
    #region Parametri nullable in query string

    /// <summary>
    /// QueryStringConverter che accetta anche i parametri nullable (DateTime? data): assente o vuoto vale null
    /// </summary>
    public class NullableQueryStringConverter : QueryStringConverter
    {
        public override bool CanConvert(Type type)
        {
            // For DateTime? the base converter is asked about DateTime; non-nullable types are
            // passed on unchanged.
            return base.CanConvert(Nullable.GetUnderlyingType(type) ?? type);
        }

        public override object ConvertStringToValue(string parameter, Type parameterType)
        {
            var tipo = Nullable.GetUnderlyingType(parameterType);
            // Non-nullable types keep the base handling, including for an empty string.
            if (tipo == null)
                return base.ConvertStringToValue(parameter, parameterType);
            // Example: "" for DateTime? gives null; "2005-06-01" is parsed as DateTime by the base
            // converter.
            return String.IsNullOrEmpty(parameter) ? null : base.ConvertStringToValue(parameter, tipo);
        }
    }

    /// <summary>
    /// webHttp con NullableQueryStringConverter
    /// </summary>
    public class WebHttpNullableBehavior : WebHttpBehavior
    {
        protected override QueryStringConverter GetQueryStringConverter(OperationDescription operationDescription)
        {
            return new NullableQueryStringConverter();
        }
    }

    /// <summary>
    /// Elemento di configurazione per WebHttpNullableBehavior nel Web.config
    /// </summary>
    public class WebHttpNullableElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(WebHttpNullableBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new WebHttpNullableBehavior();
        }
    }

    #endregion
}
