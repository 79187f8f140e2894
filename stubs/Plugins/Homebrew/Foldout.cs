// Stand-in for Homebrew's Foldout inspector attribute: keeps its arguments and changes nothing.
using System;

namespace Homebrew
{
    public sealed class FoldoutAttribute : Attribute
    {
        public readonly string name;
        public readonly bool foldEverything;

        public FoldoutAttribute(string name, bool foldEverything = false)
        {
            this.name = name;
            this.foldEverything = foldEverything;
        }
    }
}
