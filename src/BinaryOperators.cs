/*
 * Evaluates the arithmetic operators +, -, *, / and % on two boxed numeric operands and returns
 * the boxed result. Each public entry point picks a checked or unchecked private twin from its
 * overflowProtection flag, except Modulo, which always uses the unchecked one. Every twin switches
 * on the runtime type of a and accepts only pairs where b has exactly the same type, one of eleven
 * built-in numeric types. Any other pair, including a null or mixed-type pair, ends in an
 * InvalidOperationException whose message comes from FormatError. No state is shared, so the
 * methods can be called in any order.
 */
using System;

namespace NCalc.Helpers
{
    internal static partial class BinaryOperators
    {        
        /// <summary>
        /// With overflowProtection set, integer overflow raises OverflowException instead of
        /// following the default overflow context. The float, double and decimal results are the
        /// same on both paths.
        /// </summary>
        public static object Add(object a, object b, bool overflowProtection)
        {
            if (overflowProtection)
            {
                return AddChecked(a, b);
            }
            return AddUnchecked(a, b);
        }

        public static object Subtract(object a, object b, bool overflowProtection)
        {
            if (overflowProtection)
            {
                return SubtractChecked(a, b);
            }

            return SubtractUnchecked(a, b);
        }

        public static object Multiply(object a, object b, bool overflowProtection)
        {
            if (overflowProtection)
            {
                return MultiplyChecked(a, b);
            }
            return MultiplyUnchecked(a, b);
        }

        /// <summary>
        /// Neither path puts the division inside checked(...), so both return the same value and
        /// type for the same operands. DivideChecked only routes the result through CheckOverflow.
        /// </summary>
        public static object Divide(object a, object b, bool overflowProtection)
        {
            if (overflowProtection)
            {
                return DivideChecked(a, b);
            }
            return DivideUnchecked(a, b);

        }

        /// <summary>
        /// Has no overflowProtection flag and always takes the unchecked path. A zero integer or
        /// decimal divisor throws DivideByZeroException, while a float or double 5 % 0 gives NaN.
        /// </summary>
        public static object Modulo(object a, object b)
        {
            return ModuloUnchecked(a, b);
        }

        /// <summary>
        /// A byte and an int, or an int and a long, match no case and fall through to the throw. No
        /// checked keyword is used, so integer overflow follows the project's overflow setting,
        /// which wraps by default: int.MaxValue + 1 gives int.MinValue.
        /// </summary>
        private static object AddUnchecked(object a, object b)
        {
            switch (a)
            {
                // byte, sbyte, short and ushort are promoted to int before the operation, so the
                // boxed result is an int, not the operand type. byte 200 + byte 100 gives int 300
                // without wrapping.
                case byte _a when b is byte _b:
                    return _a + _b;
                case sbyte _a when b is sbyte _b:
                    return _a + _b;
                case short _a when b is short _b:
                    return _a + _b;
                case ushort _a when b is ushort _b:
                    return _a + _b;
                case int _a when b is int _b:
                    return _a + _b;
                case uint _a when b is uint _b:
                    return _a + _b;
                case long _a when b is long _b:
                    return _a + _b;
                case ulong _a when b is ulong _b:
                    return _a + _b;
                case float _a when b is float _b:
                    return _a + _b;
                case double _a when b is double _b:
                    return _a + _b;
                // decimal arithmetic throws OverflowException for an out-of-range result in any
                // overflow context.
                case decimal _a when b is decimal _b:
                    return _a + _b;
            }

            // Reached for null, mixed-type or non-numeric operands.
            throw new InvalidOperationException(FormatError(a, "+", b));
        }

        private static object SubtractUnchecked(object a, object b)
        {
            switch (a)
            {
                // Promotion to int lets the difference go negative: byte 1 - byte 2 gives int -1.
                case byte _a when b is byte _b:
                    return _a - _b;
                case sbyte _a when b is sbyte _b:
                    return _a - _b;
                case short _a when b is short _b:
                    return _a - _b;
                case ushort _a when b is ushort _b:
                    return _a - _b;
                case int _a when b is int _b:
                    return _a - _b;
                // uint keeps its own type, so a negative difference wraps by default: 1u - 2u
                // gives 4294967295.
                case uint _a when b is uint _b:
                    return _a - _b;
                case long _a when b is long _b:
                    return _a - _b;
                case ulong _a when b is ulong _b:
                    return _a - _b;
                case float _a when b is float _b:
                    return _a - _b;
                case double _a when b is double _b:
                    return _a - _b;
                case decimal _a when b is decimal _b:
                    return _a - _b;
            }

            throw new InvalidOperationException(FormatError(a, "-", b));
        }

        private static object MultiplyUnchecked(object a, object b)
        {
            switch (a)
            {
                case byte _a when b is byte _b:
                    return _a * _b;
                case sbyte _a when b is sbyte _b:
                    return _a * _b;
                case short _a when b is short _b:
                    return _a * _b;
                // ushort is the one small type whose product can exceed int. 65535 * 65535 =
                // 4294836225, which is above int.MaxValue (2147483647), so by default it wraps to
                // -131071 here and throws in MultiplyChecked.
                case ushort _a when b is ushort _b:
                    return _a * _b;
                case int _a when b is int _b:
                    return _a * _b;
                case uint _a when b is uint _b:
                    return _a * _b;
                case long _a when b is long _b:
                    return _a * _b;
                case ulong _a when b is ulong _b:
                    return _a * _b;
                case float _a when b is float _b:
                    return _a * _b;
                case double _a when b is double _b:
                    return _a * _b;
                case decimal _a when b is decimal _b:
                    return _a * _b;
            }

            throw new InvalidOperationException(FormatError(a, "*", b));
        }

        /// <summary>
        /// Integer division truncates toward zero, so 7 / 2 = 3 and -7 / 2 = -3. A zero integer or
        /// decimal divisor throws DivideByZeroException.
        /// </summary>
        private static object DivideUnchecked(object a, object b)
        {
            switch (a)
            {
                case byte _a when b is byte _b:
                    return _a / _b;
                case sbyte _a when b is sbyte _b:
                    return _a / _b;
                case short _a when b is short _b:
                    return _a / _b;
                case ushort _a when b is ushort _b:
                    return _a / _b;
                case int _a when b is int _b:
                    return _a / _b;
                case uint _a when b is uint _b:
                    return _a / _b;
                case long _a when b is long _b:
                    return _a / _b;
                case ulong _a when b is ulong _b:
                    return _a / _b;
                // float and double do not throw on zero: 1f / 0f is positive infinity and 0.0 /
                // 0.0 is NaN.
                case float _a when b is float _b:
                    return _a / _b;
                case double _a when b is double _b:
                    return _a / _b;
                case decimal _a when b is decimal _b:
                    return _a / _b;
            }

            throw new InvalidOperationException(FormatError(a, "/", b));
        }

        /// <summary>
        /// The sign of an integer remainder follows the dividend: -7 % 3 = -1 and 7 % -3 = 1.
        /// </summary>
        private static object ModuloUnchecked(object a, object b)
        {
            switch (a)
            {
                case byte _a when b is byte _b:
                    return _a % _b;
                case sbyte _a when b is sbyte _b:
                    return _a % _b;
                case short _a when b is short _b:
                    return _a % _b;
                case ushort _a when b is ushort _b:
                    return _a % _b;
                case int _a when b is int _b:
                    return _a % _b;
                case uint _a when b is uint _b:
                    return _a % _b;
                case long _a when b is long _b:
                    return _a % _b;
                case ulong _a when b is ulong _b:
                    return _a % _b;
                // Floating-point remainders keep the fraction: 5.5 % 2.0 gives 1.5.
                case float _a when b is float _b:
                    return _a % _b;
                case double _a when b is double _b:
                    return _a % _b;
                case decimal _a when b is decimal _b:
                    return _a % _b;
            }

            throw new InvalidOperationException(FormatError(a, "%", b));
        }

        /// <summary>
        /// Mirrors AddUnchecked but wraps each integer operation in checked(...). Any integer
        /// overflow therefore raises OverflowException, so int.MaxValue + 1 throws instead of
        /// returning int.MinValue.
        /// </summary>
        private static object AddChecked(object a, object b)
        {
            switch (a)
            {
                // The type argument int matches the promoted result. Two bytes sum to at most 510
                // and two shorts to at most 65534, so these four small-type sums never overflow.
                case byte _a when b is byte _b:
                    return CheckOverflow<int>(checked(_a + _b));
                case sbyte _a when b is sbyte _b:
                    return CheckOverflow<int>(checked(_a + _b));
                case short _a when b is short _b:
                    return CheckOverflow<int>(checked(_a + _b));
                case ushort _a when b is ushort _b:
                    return CheckOverflow<int>(checked(_a + _b));
                case int _a when b is int _b:
                    return CheckOverflow<int>(checked(_a + _b));
                // uint, long and ulong keep their own type, so uint.MaxValue + 1u throws
                // OverflowException here.
                case uint _a when b is uint _b:
                    return CheckOverflow<uint>(checked(_a + _b));
                case long _a when b is long _b:
                    return CheckOverflow<long>(checked(_a + _b));
                case ulong _a when b is ulong _b:
                    return CheckOverflow<ulong>(checked(_a + _b));
                // A checked context has no effect on float or double, which overflow to infinity,
                // so none is used.
                case float _a when b is float _b:
                    return CheckOverflow<float>(_a + _b);
                case double _a when b is double _b:
                    return CheckOverflow<double>(_a + _b);
                case decimal _a when b is decimal _b:
                    return CheckOverflow<decimal>(_a + _b);
            }

            throw new InvalidOperationException(FormatError(a, "+", b));
        }

        /// <summary>
        /// Negative unsigned differences throw here: 1u - 2u raises OverflowException. byte 1 -
        /// byte 2 still returns int -1 because the promoted int can hold it.
        /// </summary>
        private static object SubtractChecked(object a, object b)
        {
            switch (a)
            {
                case byte _a when b is byte _b:
                    return CheckOverflow<int>(checked(_a - _b));
                case sbyte _a when b is sbyte _b:
                    return CheckOverflow<int>(checked(_a - _b));
                case short _a when b is short _b:
                    return CheckOverflow<int>(checked(_a - _b));
                case ushort _a when b is ushort _b:
                    return CheckOverflow<int>(checked(_a - _b));
                case int _a when b is int _b:
                    return CheckOverflow<int>(checked(_a - _b));
                // A negative uint difference throws OverflowException instead of wrapping.
                case uint _a when b is uint _b:
                    return CheckOverflow<uint>(checked(_a - _b));
                case long _a when b is long _b:
                    return CheckOverflow<long>(checked(_a - _b));
                case ulong _a when b is ulong _b:
                    return CheckOverflow<ulong>(checked(_a - _b));
                case float _a when b is float _b:
                    return CheckOverflow<float>(_a - _b);
                case double _a when b is double _b:
                    return CheckOverflow<double>(_a - _b);
                case decimal _a when b is decimal _b:
                    return CheckOverflow<decimal>(_a - _b);
            }

            throw new InvalidOperationException(FormatError(a, "-", b));
        }

        /// <summary>
        /// Same type matching as MultiplyUnchecked, with every integer product inside checked(...).
        /// </summary>
        private static object MultiplyChecked(object a, object b)
        {
            switch (a)
            {
                case byte _a when b is byte _b:
                    return CheckOverflow<int>(checked(_a * _b));
                case sbyte _a when b is sbyte _b:
                    return CheckOverflow<int>(checked(_a * _b));
                case short _a when b is short _b:
                    return CheckOverflow<int>(checked(_a * _b));
                // 65535 * 65535 exceeds int.MaxValue and throws. The byte, sbyte and short
                // products all fit in int: 255 * 255 = 65025 and -128 * -128 = 16384.
                case ushort _a when b is ushort _b:
                    return CheckOverflow<int>(checked(_a * _b));
                case int _a when b is int _b:
                    return CheckOverflow<int>(checked(_a * _b));
                case uint _a when b is uint _b:
                    return CheckOverflow<uint>(checked(_a * _b));
                case long _a when b is long _b:
                    return CheckOverflow<long>(checked(_a * _b));
                case ulong _a when b is ulong _b:
                    return CheckOverflow<ulong>(checked(_a * _b));
                case float _a when b is float _b:
                    return CheckOverflow<float>(_a * _b);
                case double _a when b is double _b:
                    return CheckOverflow<double>(_a * _b);
                case decimal _a when b is decimal _b:
                    return CheckOverflow<decimal>(_a * _b);
            }

            throw new InvalidOperationException(FormatError(a, "*", b));
        }

        /// <summary>
        /// Unlike the other checked twins, no division here sits inside checked(...). Integer
        /// division by zero still throws DivideByZeroException in any context, and promoted small
        /// types cannot overflow: sbyte -128 / -1 gives int 128.
        /// </summary>
        private static object DivideChecked(object a, object b)
        {
            switch (a)
            {
                case byte _a when b is byte _b:
                    return CheckOverflow<int>(_a / _b);
                case sbyte _a when b is sbyte _b:
                    return CheckOverflow<int>(_a / _b);
                case short _a when b is short _b:
                    return CheckOverflow<int>(_a / _b);
                case ushort _a when b is ushort _b:
                    return CheckOverflow<int>(_a / _b);
                case int _a when b is int _b:
                    return CheckOverflow<int>(_a / _b);
                case uint _a when b is uint _b:
                    return CheckOverflow<uint>(_a / _b);
                case long _a when b is long _b:
                    return CheckOverflow<long>(_a / _b);
                case ulong _a when b is ulong _b:
                    return CheckOverflow<ulong>(_a / _b);
                case float _a when b is float _b:
                    return CheckOverflow<float>(_a / _b);
                case double _a when b is double _b:
                    return CheckOverflow<double>(_a / _b);
                case decimal _a when b is decimal _b:
                    return CheckOverflow<decimal>(_a / _b);
            }

            throw new InvalidOperationException(FormatError(a, "/", b));
        }

        /// <summary>
        /// Boxes the result of a checked case. Every check happens before the call: the checked
        /// context, decimal arithmetic and the runtime raise overflow, and float and double keep
        /// infinity and NaN, so nothing here throws.
        /// </summary>
        private static object CheckOverflow<T>(T value) where T : struct
        {
            return value;
        }

        /// <summary>
        /// Builds the message for the InvalidOperationException thrown when no case matches: the
        /// two values and the operator, then the two runtime type names. A null operand prints as
        /// empty text and has no type name, so int 1 + long 2 yields "1 + 2: Int32, Int64" and null
        /// + 1 yields " + 1: , Int32".
        /// </summary>
        private static string FormatError(object? a, string op, object? b)
        {
            var aType = a?.GetType()?.Name;
            var bType = b?.GetType()?.Name;
            return $"{a} {op} {b}: {aType}, {bType}";
        }
    }
}
