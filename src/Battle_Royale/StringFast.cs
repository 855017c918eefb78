using System.Text;

namespace Battle_Royale
{
    /// <summary>
    /// Reuses one buffer for numbers shown every frame.
    /// </summary>
    public class StringFast
    {
        private readonly StringBuilder builder;

        public StringFast(int capacity)
        {
            builder = new StringBuilder(capacity);
        }

        public StringFast S(int val)
        {
            builder.Clear().Append(val);
            return this;
        }

        public override string ToString() => builder.ToString();
    }
}
