namespace WexInstaller.Core
{
	/// <summary>
	/// The different types of tokens.
	/// </summary>
	public enum FormulaTokenType
	{
		/// <summary>
		/// Undefined.
		/// </summary>
		None = 0,

		/// <summary>
		/// Value is a number (floating point).
		/// </summary>
		Number,

		/// <summary>
		/// Value is a constant.
		/// </summary>
		Constant,

		/// <summary>
		/// Value is a variable.
		/// </summary>
		Variable,

		/// <summary>
		/// '=' - always a variable.
		/// </summary>
		Assignment,

		/// <summary>
		/// '+'.
		/// </summary>
		Plus,

		/// <summary>
		/// '-'.
		/// </summary>
		Minus,

		/// <summary>
		/// '*'.
		/// </summary>
		Multiply,

		/// <summary>
		/// '/'.
		/// </summary>
		Divide,

		/// <summary>
		/// '^'.
		/// </summary>
		Exponent,

		/// <summary>
		/// unary '-'. Effectively, -x is the same as 0 - x. You really need this
		/// for the Parser to get the correct semantics.
		/// </summary>
		UnaryMinus,

		/// <summary>
		/// Sine function.
		/// </summary>
		Sine,

		/// <summary>
		/// Cosine function.
		/// </summary>
		Cosine,

		/// <summary>
		/// Tangent function.
		/// </summary>
		Tangent,

		/// <summary>
		/// Round function.
		/// </summary>
		Round,

		/// <summary>
		/// Min function.
		/// </summary>
		Min,

		/// <summary>
		/// Max function.
		/// </summary>
		Max,

		/// <summary>
		/// Left parenthesis.
		/// </summary>
		LeftParenthesis,

		/// <summary>
		/// Right parenthesis.
		/// </summary>
		RightParenthesis
	}

	/// <summary>
	/// This describes a token.
	/// </summary>
	public struct FormulaToken
	{
		/// <summary>
		/// The value of the token. If it is an operator, it would be a '+' for
		/// example. If it is a number, it would be the number (1.579, 163, etc.).
		/// </summary>
		public string TokenValue;

		/// <summary>
		/// Which type of token is it? Is it a variable? A number? An operator? A function?
		/// </summary>
		public FormulaTokenType TokenValueType;
	}
}
