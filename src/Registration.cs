/*
 * Turns an owner name into an integer key by running a reverse Polish formula once per character.
 * SolveRpnFor substitutes the character index, the character code and the running key into the
 * formula text. SolveRpn evaluates each result by recursive descent over a token stack, using the
 * Operator table built in the constructor. The running key carries each pass's result into the
 * next. EncryptKey XORs characters with bytes of the device ID that GetDeviceID gets from the
 * platform for a fixed application string.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Yukon
{
	class Registration
	{
		[DllImport("coredll")]
		private static extern int GetDeviceUniqueID(
			[In, Out] Byte[] appdata,
			int cbApplictionData,
			int dwDeviceIDVersion,
			[In, Out] byte[] deviceIDOuput,
			out uint pcbDeviceIDOutput);
		
		private readonly List<Operator> operators = new List<Operator>();

		public Registration()
		{
			operators.AddRange(new Operator[]
			                   	{                                
			                   		new Operator("+"),
			                   		new Operator("-"),
			                   		new Operator("*"),
			                   		new Operator("/"),
			                   		new Operator("^"),
			                   		new Operator("%"),
			                   		new Operator("<<"),
			                   		new Operator(">>"),
			                   		new Operator("=="),
			                   		new Operator("<"),
			                   		new Operator("<="),
			                   		new Operator(">"),
			                   		new Operator(">=")
			                   	});
		}

		public int SolveRpnFor(string baseRpn, string owner)
		{
			if (owner.Length > 10)
			{
				// Names over ten characters keep only their first five and last five, so at most
				// ten passes run; a 12-character name drops its middle two.
				owner = owner.Substring(0, 5) + owner.Substring(owner.Length - 5);
			}
			char[] str = owner.ToCharArray();
			double key = 0.0;

			for (int i = 0; i < str.Length; i++)
			{
				// Replace is plain text substitution: the placeholders i, c and key are swapped
				// for numbers in that order, and key is 0 on the first pass.
				string rpn = baseRpn.Replace("i", string.Format("{0}", i)).
					Replace("c", string.Format("{0}", (int)str[i])).
					Replace("key", string.Format("{0}", key));
				key = SolveRpn(rpn);
			}
			// The last pass's value is rounded to the nearest integer; an empty name runs no pass
			// and gives 0.
			return (int)Math.Round(key);
		}

		private double SolveRpn(string rpn)
		{
			if (string.IsNullOrEmpty(rpn))
			{
				return 0;
			}

			Stack<string> tokens = new Stack<string>();

			// Tokens are pushed in reading order, so the last token, the outermost operator, is
			// popped first.
			foreach (string token in rpn.Split(new char[] { ' ', '\t' }))
			{
				tokens.Push(token);
			}

			if (tokens.Count == 0)
			{
				return 0;
			}

			double val = EvalRpn(tokens);

			// Leftover tokens mean the formula had more operands than its operators consumed, and
			// it is rejected with an exception.
			if (tokens.Count != 0)
			{
				throw new Exception();
			}

			return val;
		}

		private double EvalRpn(Stack<string> tokens)
		{
			string dToken = tokens.Pop();

			Operator o = null;
			foreach (Operator op in operators)
			{
				if (op.Sign == dToken)
				{
					o = op;
					break;
				}
			}

			if (o != null)
			{
				// The right operand is popped before the left because the stack yields tokens in
				// reverse; for "7 2 -", rhs is 2, lhs is 7 and the result is 5.
				double rhs = EvalRpn(tokens);
				double lhs = EvalRpn(tokens);

				return o.Function(lhs, rhs);
			}

			// Any token that is not an operator must parse as a number, or double.Parse throws.
			return double.Parse(dToken);
		}

		public static Byte[] GetDeviceID(string AppString)
		{
			Byte[] Application = new Byte[AppString.Length];
			int i = 0;
			for (i = 0; i < AppString.Length; i++)
			{
				Application[i] = (Byte)AppString[i];
			}
			int ApplicationLength = Application.Length;
			byte[] id = new byte[20];
			uint idsize = 20;
			// The platform fills id with up to 20 bytes derived from the device and the
			// application bytes; idsize receives the byte count, but only id is returned.
			GetDeviceUniqueID(Application, ApplicationLength, 1, id, out idsize);
			return id;
		}

		public static string EncryptKey(string s)
		{
			Byte[] encryptKey = GetDeviceID("Yukon Gold");
			char[] encryptMe = s.ToCharArray();
			string encrypted = "";
			for (int i = 0; i < 5; i++)
			{
				// Only the first five characters are used, each XORed with every second ID byte:
				// 0, 2, 4, 6 and 8.
				encrypted += (char)(encryptMe[i] ^ encryptKey[i * 2]);
			}
			return encrypted;
		}
	}

	class Operator
	{
		public String Sign;

		public Operator(string sign)
		{
			Sign = sign;
		}

		public double Function(double x, double y)
		{
			double val = 0;

			switch (Sign)
			{
				case "+":
					val = x + y;
					break;
				case "-":
					val = x - y;
					break;
				case "*":
					val = x * y;
					break;
				case "/":
					val = x / y;
					break;
				case "^":
					val = Math.Pow(x, y);
					break;
				case "%":
					val = x % y;
					break;
				case "<<":
					// The shift operators cut both operands to int before shifting, so 5.9 << 1
					// gives 10.
					val = ((int)x) << ((int)y);
					break;
				case ">>":
					val = ((int)x) >> ((int)y);
					break;
				case "==":
					// Comparisons yield 1 for true and 0 for false so they can feed further
					// arithmetic; an unknown sign leaves 0.
					val = x == y ? 1 : 0;
					break;
				case "<":
					val = x < y ? 1 : 0;
					break;
				case "<=":
					val = x <= y ? 1 : 0;
					break;
				case ">":
					val = x > y ? 1 : 0;
					break;
				case ">=":
					val = x >= y ? 1 : 0;
					break;
			}

			return val;
		}
	}
}
