/*
 * Evaluates a one-line condition or arithmetic expression by recursive descent, moving a shared
 * cursor (m_Index) over m_Exp. Precedence runs from ParseOr down through ParseAnd, ParseCompare,
 * ParseAdd, ParseMul and ParseUnary to ParsePrimary, and each level calls the next one for its
 * operands. Every level passes an eval flag, so operands in a short-circuited branch are still
 * parsed but cause no side effects. Results are loose objects: doubles for numbers, strings,
 * bools, null, or whatever a registered function returns, and IsTrue and ToNumber coerce them.
 * Register functions with AddFunction before calling Run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 条件表达式解析器
/// 支持: 函数调用 Name(a, b)、数字、字符串('a'或"a"，也可直接写单词)、true/false/null、
/// ! && || == != > >= < <= + - * / 和括号；&& || 短路求值，未求值的函数不会被调用
/// </summary>
public class ExpressionParser
{
    /// <summary>
    /// Function table keyed by exact, case-sensitive name. A call to a name missing from it fails
    /// only when that call is actually evaluated.
    /// </summary>
    private Dictionary<string, Func<object[], object>> m_Functions = new Dictionary<string, Func<object[], object>>();
    /// <summary>
    /// Parse state shared by every Parse method. Run resets it, so a registered function must not
    /// call Run on this same instance while an evaluation is in progress.
    /// </summary>
    private string m_Exp;
    private int m_Index;

    public void AddFunction(string name, Func<object[], object> func)
    {
        // A repeated name replaces the earlier function instead of failing.
        m_Functions[name] = func;
    }

    /// <summary>
    /// 计算表达式
    /// </summary>
    /// <param name="expression">表达式</param>
    /// <param name="isDebug">是否输出计算结果</param>
    public object Run(string expression, bool isDebug)
    {
        m_Exp = expression;
        m_Index = 0;
        // The top-level parse always evaluates; eval only turns false inside short-circuited
        // branches.
        object result = ParseOr(true);
        SkipSpace();
        // Any text left after one complete expression is an error. For example, 'a == b == c'
        // parses 'a == b' and then stops at the second '=='.
        if (m_Index < m_Exp.Length)
        {
            throw new FormatException("表达式错误:" + expression + " 位置:" + m_Index);
        }
        if (isDebug)
        {
            Singleton<LogMgr>.Instance.Log("表达式", expression, "=", result);
        }
        return result;
    }

    private object ParseOr(bool eval)
    {
        object left = ParseAnd(eval);
        while (Match("||"))
        {
            bool value = IsTrue(left);
            // Once the left side is true, the right side is parsed with eval off, so functions in
            // it are not called. The result becomes a bool: 1 || F() gives true without calling F.
            object right = ParseAnd(eval && !value);
            left = value || IsTrue(right);
        }
        return left;
    }

    private object ParseAnd(bool eval)
    {
        object left = ParseCompare(eval);
        while (Match("&&"))
        {
            bool value = IsTrue(left);
            // Mirror of ParseOr: the right side is evaluated only while the left is true, and the
            // combined result is a bool.
            object right = ParseCompare(eval && value);
            left = value && IsTrue(right);
        }
        return left;
    }

    private object ParseCompare(bool eval)
    {
        object left = ParseAdd(eval);
        // Two-character operators are tried before '>' and '<', so '>=' is never read as '>'
        // followed by '='. Only one comparison is taken per level, so comparisons don't chain.
        string[] ops = { "==", "!=", ">=", "<=", ">", "<" };
        foreach (string op in ops)
        {
            if (Match(op))
            {
                object right = ParseAdd(eval);
                if (!eval)
                {
                    // In a skipped branch no operand conversion is attempted and false is
                    // returned, because the caller discards it.
                    return false;
                }
                if (op == "==" || op == "!=")
                {
                    // Two numeric operands compare as doubles; otherwise both sides compare as
                    // invariant-culture strings. So 3 == '3' is true, because 3.0 formats as "3".
                    bool equal = IsNumber(left) && IsNumber(right) ? ToNumber(left) == ToNumber(right) : Equals(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture));
                    return op == "==" ? equal : !equal;
                }
                // Ordering operators always convert both sides to double, so a non-numeric string
                // or bare word throws FormatException here.
                double a = ToNumber(left);
                double b = ToNumber(right);
                switch (op)
                {
                    case ">=": return a >= b;
                    case "<=": return a <= b;
                    case ">": return a > b;
                    default: return a < b;
                }
            }
        }
        return left;
    }

    private object ParseAdd(bool eval)
    {
        object left = ParseMul(eval);
        while (true)
        {
            if (Match("+"))
            {
                object right = ParseMul(eval);
                // Operands go through ToNumber, so bools count as 1 or 0 and numeric strings are
                // parsed: '2' + 3 gives 5.0. When eval is false the result is null.
                left = eval ? (object)(ToNumber(left) + ToNumber(right)) : null;
            }
            else if (Match("-"))
            {
                object right = ParseMul(eval);
                left = eval ? (object)(ToNumber(left) - ToNumber(right)) : null;
            }
            else
            {
                return left;
            }
        }
    }

    private object ParseMul(bool eval)
    {
        object left = ParseUnary(eval);
        while (true)
        {
            if (Match("*"))
            {
                object right = ParseUnary(eval);
                left = eval ? (object)(ToNumber(left) * ToNumber(right)) : null;
            }
            else if (Match("/"))
            {
                object right = ParseUnary(eval);
                // This is double division, so dividing by zero gives infinity or NaN instead of
                // throwing.
                left = eval ? (object)(ToNumber(left) / ToNumber(right)) : null;
            }
            else
            {
                return left;
            }
        }
    }

    private object ParseUnary(bool eval)
    {
        if (Match("!"))
        {
            return !IsTrue(ParseUnary(eval));
        }
        if (Match("-"))
        {
            object value = ParseUnary(eval);
            // Unary minus nests, so '--2' gives 2, while '-x' with a bare word x fails in
            // ToNumber.
            return eval ? (object)(-ToNumber(value)) : null;
        }
        return ParsePrimary(eval);
    }

    private object ParsePrimary(bool eval)
    {
        SkipSpace();
        if (m_Index >= m_Exp.Length)
        {
            throw new FormatException("表达式不完整:" + m_Exp);
        }
        char c = m_Exp[m_Index];
        if (c == '(')
        {
            m_Index++;
            // A parenthesised group restarts at the lowest precedence and keeps the current eval
            // flag.
            object value = ParseOr(eval);
            Expect(')');
            return value;
        }
        if (c == '\'' || c == '"')
        {
            // A string ends at the next quote of the same kind, with no escape handling, so that
            // quote character cannot appear inside it.
            int end = m_Exp.IndexOf(c, m_Index + 1);
            if (end < 0)
            {
                throw new FormatException("字符串没有结束:" + m_Exp);
            }
            string str = m_Exp.Substring(m_Index + 1, end - m_Index - 1);
            m_Index = end + 1;
            return str;
        }
        // Numbers are runs of digits and dots with no sign or exponent. '.5' is accepted, while
        // '1.2.3' makes double.Parse throw.
        if (char.IsDigit(c) || c == '.')
        {
            int start = m_Index;
            while (m_Index < m_Exp.Length && (char.IsDigit(m_Exp[m_Index]) || m_Exp[m_Index] == '.'))
            {
                m_Index++;
            }
            return double.Parse(m_Exp.Substring(start, m_Index - start), CultureInfo.InvariantCulture);
        }
        // Anything else must be a word of letters, digits, '_' or '.'. A character outside that
        // set, such as '#', leaves the word empty and raises an error.
        string word = ReadWord();
        if (word.Length == 0)
        {
            throw new FormatException("表达式错误:" + m_Exp + " 位置:" + m_Index);
        }
        SkipSpace();
        // A word followed by '(' is a function call; whitespace between the name and '(' is
        // allowed.
        if (m_Index < m_Exp.Length && m_Exp[m_Index] == '(')
        {
            m_Index++;
            List<object> args = new List<object>();
            SkipSpace();
            if (!Match(")"))
            {
                do
                {
                    // Arguments are parsed at full precedence with the caller's eval flag, so a
                    // skipped call does not evaluate its arguments either.
                    args.Add(ParseOr(eval));
                } while (Match(","));
                Expect(')');
            }
            if (!eval)
            {
                // A skipped call returns null without looking up the name.
                return null;
            }
            Func<object[], object> func;
            if (!m_Functions.TryGetValue(word, out func))
            {
                throw new FormatException("找不到函数:" + word);
            }
            return func(args.ToArray());
        }
        switch (word)
        {
            case "true": return true;
            case "false": return false;
            case "null": return null;
            // An unrecognised bare word evaluates to its own text, so state == Idle compares
            // against the string 'Idle'.
            default: return word;
        }
    }

    private string ReadWord()
    {
        int start = m_Index;
        while (m_Index < m_Exp.Length && (char.IsLetterOrDigit(m_Exp[m_Index]) || m_Exp[m_Index] == '_' || m_Exp[m_Index] == '.'))
        {
            m_Index++;
        }
        return m_Exp.Substring(start, m_Index - start);
    }

    private void SkipSpace()
    {
        while (m_Index < m_Exp.Length && char.IsWhiteSpace(m_Exp[m_Index]))
        {
            m_Index++;
        }
    }

    private bool Match(string token)
    {
        SkipSpace();
        // Ordinal, exact-case comparison of the token against the text at the cursor, after
        // skipping whitespace.
        if (string.CompareOrdinal(m_Exp, m_Index, token, 0, token.Length) != 0)
        {
            return false;
        }
        // 单字符的比较符不能吃掉双字符的一半
        if (token.Length == 1 && m_Index + 1 < m_Exp.Length && "=&|".IndexOf(m_Exp[m_Index + 1]) >= 0 && "!<>=&|".IndexOf(token[0]) >= 0)
        {
            // For example, Match("<") fails at '<=' and Match("!") fails at '!=', leaving them for
            // the two-character tokens.
            return false;
        }
        m_Index += token.Length;
        return true;
    }

    private void Expect(char c)
    {
        SkipSpace();
        // A missing expected character, including end of input, raises FormatException.
        if (m_Index >= m_Exp.Length || m_Exp[m_Index] != c)
        {
            throw new FormatException("缺少'" + c + "':" + m_Exp);
        }
        m_Index++;
    }

    private static bool IsTrue(object value)
    {
        if (value == null)
        {
            return false;
        }
        if (value is bool)
        {
            return (bool)value;
        }
        // Unity objects use Unity's overloaded comparison, so a destroyed object counts as false.
        if (value is UnityEngine.Object)
        {
            return (UnityEngine.Object)value != null;
        }
        if (IsNumber(value))
        {
            return ToNumber(value) != 0;
        }
        // Any other value is true, including strings, so the quoted strings 'false' and '0' are
        // both true.
        return true;
    }

    private static bool IsNumber(object value)
    {
        // Only these primitive types count as numbers for equality and truth. Others, such as
        // decimal, fall through to string comparison and are always true.
        return value is double || value is float || value is int || value is long || value is short || value is byte || value is uint;
    }

    private static double ToNumber(object value)
    {
        if (value is string)
        {
            return double.Parse((string)value, CultureInfo.InvariantCulture);
        }
        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
    }
}
