/*
 * Pins down with xUnit facts how BinaryOperators works on boxed numbers. Both operands must share
 * one runtime type, and operands narrower than int give an int result. The boolean argument
 * decides whether integer overflow throws or wraps, while floating types yield infinities and NaN
 * on both paths. Mismatched or null operands throw InvalidOperationException naming both values
 * and types.
 */
using System;
using Xunit;

namespace NCalc.Helpers.Tests
{
    public class BinaryOperatorsTests
    {
        [Fact]
        public void AddsNumbersOfTheSameType()
        {
            // Expected literals fix the result type too: results arrive boxed, so a boxed long 5
            // would not equal the int 5 here.
            Assert.Equal(5, BinaryOperators.Add(2, 3, true));
            Assert.Equal(4.0, BinaryOperators.Add(1.5, 2.5, false));
        }

        [Fact]
        public void SubtractsNumbersOfTheSameType()
        {
            Assert.Equal(7L, BinaryOperators.Subtract(10L, 3L, true));
            Assert.Equal(1.25m, BinaryOperators.Subtract(2m, 0.75m, false));
        }

        [Fact]
        public void MultipliesNumbersOfTheSameType()
        {
            Assert.Equal(42u, BinaryOperators.Multiply(6u, 7u, true));
            Assert.Equal(7.5f, BinaryOperators.Multiply(2.5f, 3f, false));
        }

        [Fact]
        public void DividesNumbersOfTheSameType()
        {
            Assert.Equal(4UL, BinaryOperators.Divide(12UL, 3UL, true));
            Assert.Equal(2.5, BinaryOperators.Divide(5.0, 2.0, false));
        }

        [Fact]
        public void TakesTheRemainderOfNumbersOfTheSameType()
        {
            Assert.Equal(1, BinaryOperators.Modulo(7, 3));
            Assert.Equal(0.5, BinaryOperators.Modulo(5.5, 2.5));
        }

        [Fact]
        public void OperandsNarrowerThanIntGiveAnInt()
        {
            // 200 + 100 = 300 exceeds byte but not int, so neither path overflows.
            Assert.Equal(300, BinaryOperators.Add((byte)200, (byte)100, false));
            Assert.Equal(300, BinaryOperators.Add((byte)200, (byte)100, true));
            // Widened to int first, 1 - 2 gives -1 rather than an unsigned wrap or an overflow.
            Assert.Equal(-1, BinaryOperators.Subtract((byte)1, (byte)2, true));
            Assert.Equal(90000, BinaryOperators.Multiply((short)300, (short)300, false));
            // 255 * 255 = 65025 fits int, so protection does not throw.
            Assert.Equal(65025, BinaryOperators.Multiply((byte)255, (byte)255, true));
            Assert.Equal(-4, BinaryOperators.Divide((sbyte)-8, (sbyte)2, true));
            Assert.Equal(1, BinaryOperators.Modulo((ushort)7, (ushort)3));
        }

        [Fact]
        public void IntegerOverflowThrowsWithProtectionAndWrapsWithout()
        {
            // Unprotected, int.MaxValue + 1 wraps round to int.MinValue.
            Assert.Equal(int.MinValue, BinaryOperators.Add(int.MaxValue, 1, false));
            Assert.Throws<OverflowException>(() => BinaryOperators.Add(int.MaxValue, 1, true));
            // 1 - 2 in uint wraps to 4294967295, that is uint.MaxValue.
            Assert.Equal(4294967295u, BinaryOperators.Subtract(1u, 2u, false));
            Assert.Throws<OverflowException>(() => BinaryOperators.Subtract(1u, 2u, true));
            // 2^32 * 2^32 = 2^64, one past ulong.MaxValue, which wraps to exactly 0.
            Assert.Equal(0UL, BinaryOperators.Multiply(1UL << 32, 1UL << 32, false));
            Assert.Throws<OverflowException>(() => BinaryOperators.Multiply(1UL << 32, 1UL << 32, true));
            // long.MinValue / -1 would be long.MaxValue + 1, so it cannot be represented.
            Assert.Throws<OverflowException>(() => BinaryOperators.Divide(long.MinValue, -1L, true));
            // Decimal arithmetic always checks its range, so the flag makes no difference here.
            Assert.Throws<OverflowException>(() => BinaryOperators.Add(decimal.MaxValue, 1m, false));
            Assert.Throws<OverflowException>(() => BinaryOperators.Add(decimal.MaxValue, 1m, true));
        }

        [Fact]
        public void FloatingOverflowGivesInfinityOnBothPaths()
        {
            // Float overflow saturates to infinity, so even the protected path returns instead of
            // throwing.
            Assert.Equal(float.PositiveInfinity, BinaryOperators.Add(float.MaxValue, float.MaxValue, true));
            Assert.Equal(float.PositiveInfinity, BinaryOperators.Add(float.MaxValue, float.MaxValue, false));
            Assert.Equal(double.NegativeInfinity, BinaryOperators.Multiply(double.MaxValue, -2.0, true));
            Assert.Equal(double.NegativeInfinity, BinaryOperators.Multiply(double.MaxValue, -2.0, false));
        }

        [Fact]
        public void IntegerZeroDivisorThrowsWhileFloatingGivesInfinityOrNaN()
        {
            // An integer zero divisor throws regardless of the flag, and Modulo throws the same
            // way.
            Assert.Throws<DivideByZeroException>(() => BinaryOperators.Divide(1, 0, true));
            Assert.Throws<DivideByZeroException>(() => BinaryOperators.Divide(1, 0, false));
            Assert.Throws<DivideByZeroException>(() => BinaryOperators.Modulo(1L, 0L));
            Assert.Equal(double.PositiveInfinity, BinaryOperators.Divide(1.0, 0.0, true));
            Assert.Equal(float.NegativeInfinity, BinaryOperators.Divide(-1f, 0f, false));
            // The boxed NaN results compare equal because double.Equals treats NaN as equal to
            // itself.
            Assert.Equal(double.NaN, BinaryOperators.Modulo(1.0, 0.0));
            Assert.Equal(float.NaN, BinaryOperators.Modulo(1f, 0f));
        }

        [Fact]
        public void DivisionTruncatesTowardZeroAndRemainderFollowsTheDividend()
        {
            Assert.Equal(3, BinaryOperators.Divide(7, 2, false));
            // Quotients truncate toward zero: -7 / 2 = -3.5 becomes -3, not -4.
            Assert.Equal(-3, BinaryOperators.Divide(-7, 2, false));
            Assert.Equal(-3, BinaryOperators.Divide(-7, 2, true));
            // Remainders take the dividend's sign: -7 % 3 = -1 and 7 % -3 = 1.
            Assert.Equal(-1, BinaryOperators.Modulo(-7, 3));
            Assert.Equal(1, BinaryOperators.Modulo(7, -3));
        }

        [Fact]
        public void MixedOrNullOperandsThrowWithBothTypes()
        {
            // Messages read left, operator, right, colon, then both runtime type names; a null
            // operand leaves its value and type empty.
            var calls = new (Func<object> Call, string Message)[]
            {
                (() => BinaryOperators.Add(1, 2L, false), "1 + 2: Int32, Int64"),
                (() => BinaryOperators.Add(1, 2L, true), "1 + 2: Int32, Int64"),
                (() => BinaryOperators.Subtract(1u, 2, false), "1 - 2: UInt32, Int32"),
                (() => BinaryOperators.Subtract(1u, 2, true), "1 - 2: UInt32, Int32"),
                (() => BinaryOperators.Multiply(2f, 3.0, false), "2 * 3: Single, Double"),
                (() => BinaryOperators.Multiply(2f, 3.0, true), "2 * 3: Single, Double"),
                (() => BinaryOperators.Divide(null!, 2, false), " / 2: , Int32"),
                (() => BinaryOperators.Divide(6m, null!, true), "6 / : Decimal, "),
                (() => BinaryOperators.Modulo((short)7, 3), "7 % 3: Int16, Int32"),
            };
            foreach (var (call, message) in calls)
            {
                // The exact message text is checked, not only the exception type.
                Assert.Equal(message, Assert.Throws<InvalidOperationException>(call).Message);
            }
        }
    }
}
