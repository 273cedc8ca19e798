/*
 * Prints sample results of the BinaryOperators helpers with each result's runtime type, then shows
 * that mixing int and long operands throws.
 */
using System;
using NCalc.Helpers;

Show("int 7 + int 5", BinaryOperators.Add(7, 5, true));
// Byte operands come back widened, so this prints 300 as Int32.
Show("byte 200 + byte 100", BinaryOperators.Add((byte)200, (byte)100, true));
Show("uint 1 - uint 2, unprotected", BinaryOperators.Subtract(1u, 2u, false));
Show("double 1.5 * double 4", BinaryOperators.Multiply(1.5, 4.0, true));
Show("long -7 / long 2", BinaryOperators.Divide(-7L, 2L, true));
Show("decimal 10.5 % decimal 4", BinaryOperators.Modulo(10.5m, 4m));

try
{
    BinaryOperators.Add(1, 2L, true);
}
catch (InvalidOperationException error)
{
    Console.WriteLine($"int 1 + long 2 fails: {error.Message}");
}

static void Show(string expression, object result)
{
    Console.WriteLine($"{expression} = {result} ({result.GetType().Name})");
}
