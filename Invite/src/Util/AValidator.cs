/*
 * Checks named properties of one target object against an ordered list of rules and collects at
 * most one error message per failing property. Rules are registered with AddValidationRule for
 * built-in checks or with AddCustomValidationRule for a delegate. Validate then clears ErrorList,
 * reads each rule's property value by reflection, runs the check and records the rule's message
 * when it fails. Once a property has failed, its later rules are skipped, so registration order
 * decides which message is shown. Results are read back through HasErrors and ErrorList, whose
 * Field values are the property names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Invite.Util
{
    public class AValidator
    {
        /// <summary>
        /// Rules are kept in registration order, and Validate walks them front to back.
        /// </summary>
        private List<AValidationRule> validationRules;

        public List<AValidationError> ErrorList { get; set; }

        /// <summary>
        /// The object whose properties are read by name on every Validate call; the rules hold only
        /// the property names.
        /// </summary>
        private object target;

        public AValidator(object target)
        {
            this.target = target;
            validationRules = new List<AValidationRule>();
            ErrorList = new List<AValidationError>();
        }

        public bool HasErrors
        {
            get
            {
                if (ErrorList == null)
                {
                    return false;
                }
                return ErrorList.Count > 0;
            }
        }

        /// <summary>
        /// Type "static" sends the rule through the switch on ValidationRule in Validate. Data
        /// carries the rule's argument, such as the int limit for MaxLength.
        /// </summary>
        public void AddValidationRule(string prop, AVRuleType rule, object data, string errorMessage)
        {
            validationRules.Add(new AValidationRule()
            {
                Type = "static",
                Property = prop,
                ValidationRule = rule,
                Data = data,
                ErrorMessage = errorMessage
            });
        }

        /// <summary>
        /// Type "custom" makes Validate call func with the property value and Data instead of using
        /// the built-in switch; func returns true when the value is acceptable.
        /// </summary>
        public void AddCustomValidationRule(string prop, object data, string errorMessage, CustomValidationRuleDelegate func)
        {
            validationRules.Add(new AValidationRule()
            {
                Type = "custom",
                Property = prop,
                Data = data,
                ErrorMessage = errorMessage,
                CustomFunc = func
            });
        }

        // run validation process
        public void Validate()
        {
            List<string> fieldsWithErrors = new List<string>();
            bool result = false;
            // Errors from earlier runs are dropped here, so ErrorList reflects only this call.
            ErrorList.Clear();

            if (validationRules.Count > 0)
            {
                foreach (AValidationRule rule in validationRules)
                {
                    // The value starts as an empty string. A rule with no property name, or with a
                    // name the target lacks, therefore sees "": Required and Number fail on it,
                    // while MaxLength passes.
                    Object propValue = string.Empty;

                    if ((rule.Property != null) && (rule.Property != string.Empty))
                    {
                        // get source property value
                        PropertyInfo prop = GetProperty(target.GetType().GetTypeInfo(), rule.Property);
                        // GetProperty searches the target's runtime type and its base types; a
                        // null result leaves the empty-string value in place.
                        if (prop != null)
                        {
                            propValue = prop.GetValue(target, null);
                        }
                    }

                    // skip validation if field already with errors
                    if (fieldsWithErrors.IndexOf(rule.Property) < 0)
                    {
                        //  validate
                        if (rule.Type == "custom")
                        {
                            // run custom validation process
                            result = rule.CustomFunc(propValue, rule.Data);
                        }
                        else
                        {
                            switch (rule.ValidationRule)
                            {
                                case AVRuleType.Required:
                                    result = ValidateRequired(propValue);
                                    break;
                                case AVRuleType.MaxLength:
                                    result = ValidateMaxLength(propValue, rule.Data);
                                    break;
                                case AVRuleType.EMail:
                                    result = ValidateEmail(propValue);
                                    break;
                                case AVRuleType.Number:
                                    result = ValidateNumber(propValue);
                                    break;
                                case AVRuleType.Url:
                                    result = ValidateUrl(propValue);
                                    break;
                            }
                        }

                        if (!result)
                        {
                            // Marking the property here is what makes later rules for it get
                            // skipped. For example, with Required and then EMail on an empty
                            // "Correo", only the Required message is recorded.
                            fieldsWithErrors.Add(rule.Property);
                            AValidationError err = new AValidationError();
                            err.Field = rule.Property;
                            err.Message = rule.ErrorMessage;

                            if (ErrorList == null)
                            {
                                ErrorList = new List<AValidationError>();
                            }

                            ErrorList.Add(err);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GetDeclaredProperty sees only members declared on that exact type, so the method
        /// recurses into BaseType until it finds the property. It returns null once it runs out of
        /// base types.
        /// </summary>
        private static PropertyInfo GetProperty(TypeInfo typeInfo, string propertyName)
        {
            var props = typeInfo.GetDeclaredProperty(propertyName);
            if (props == null && typeInfo.BaseType != null)
                props = GetProperty(typeInfo.BaseType.GetTypeInfo(), propertyName);

            return props;
        }

        // Non empty
        public bool ValidateRequired(object value)
        {
            // Any non-null value whose text is non-empty passes, so the int 0 passes as "0".
            return (value != null && value.ToString() != string.Empty);
        }

        // Max length
        public bool ValidateMaxLength(object value, object data)
        {
            // Data must hold a boxed int for this cast to work. A null value passes. With a limit
            // of 5, "abcde" passes and "abcdef" (6 characters) fails.
            int maxLength = (int)data;
            return (value == null || value.ToString().Length <= maxLength);
        }

        // Email format
        public bool ValidateEmail(object value)
        {
            if (value == null)
            {
                return false;
            }

            string regEx = @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                            @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

            if (Regex.IsMatch(value.ToString(), regEx, RegexOptions.IgnoreCase))
            {
                // check there is nothing left after removing all valid matches
                if (Regex.Replace(value.ToString(), regEx, string.Empty, RegexOptions.IgnoreCase).Length == 0)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        // Number
        public bool ValidateNumber(object value)
        {
            // This runs the same check as ValidateNumberDecimal.
            return ValidateNumberDecimal(value);
        }

        // Number
        public bool ValidateNumberDecimal(object value)
        {
            // Null or "" fails here, before the regex is tried.
            if (value == null || value.ToString() == "")
            {
                return false;
            }

            // Digits with an optional decimal point: "12.5" passes, "12a5" does not.
            var match = System.Text.RegularExpressions.Regex.Match(value.ToString(), @"^[0-9]+(\.[0-9]+)?$");

            // No sign, grouping or exponent is allowed, so "-3", ".5" and "1e3" fail. Non-string
            // values go through ToString, which uses the current culture's decimal separator.
            return match.Success;
        }

        // Url
        public bool ValidateUrl(object value)
        {
            if (value == null || value.ToString() == "")
            {
                return false;
            }

            Regex regex = new Regex(@"(http|ftp|https)://([\w-]+\.)+(/[\w- ./?%&=]*)?", RegexOptions.IgnoreCase);
            var match = regex.Match(value.ToString());
            return match.Success;
        }
    }

    // AValidationError
    public class AValidationError
    {
        /// <summary>
        /// Holds the property name from the rule; ValidatorDisplay uses it to find the label named
        /// "error" plus this value.
        /// </summary>
        public string Field { get; set; }
        public string Message { get; set; }
    }

    // AValidationRule
    public class AValidationRule
    {
        /// <summary>
        /// "custom" makes Validate use CustomFunc; any other value uses ValidationRule.
        /// </summary>
        public string Type { get; set; }
        public string Property { get; set; }
        public AVRuleType ValidationRule { get; set; }
        public object Data { get; set; }
        public string ErrorMessage { get; set; }
        public CustomValidationRuleDelegate CustomFunc { get; set; }
    }
}
