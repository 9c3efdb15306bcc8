namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using System;

    /// <summary>
    /// Argument checks that the wizards make first in each method.
    /// </summary>
    internal static class ParameterCheck
    {
        /// <summary>
        /// Documents that the argument is deliberately not checked.
        /// </summary>
        public static void NoValidation(object value, string name)
        {
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when the argument is null.
        /// </summary>
        public static void ValidateNotNull<T>(T value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when the array or one of its elements is null.
        /// </summary>
        public static void ValidateNotNull<T>(T[] values, string name)
        {
            ValidateNotNull<object>(values, name);
            if (Array.Exists(values, value => value == null))
            {
                throw new ArgumentNullException(name, Resources.ArgumentHoldsNull);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when the string is null and
        /// <see cref="ArgumentException"/> when it is empty.
        /// </summary>
        public static void ValidateNotEmpty(string value, string name)
        {
            ValidateNotNull(value, name);
            if (value.Length == 0)
            {
                throw new ArgumentException(Resources.ArgumentIsEmpty, name);
            }
        }
    }
}
