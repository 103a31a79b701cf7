namespace HtmlToXamlConvert
{
    // Differentiates types of markup tags.
    internal enum HtmlTokenType
    {
        OpeningTagStart, // Various types of an opening tag
        ClosingTagStart, // Closing tag
        TagEnd,  // Signs the end of a regular tag.
        EmptyTagEnd, // Signs the end of opening tag - '/>'
        EqualSign, // Means '='
        /// <summary>
        /// One kind covers tag names, attribute names and unquoted attribute values. The parser
        /// must tell them apart from context.
        /// </summary>
        Name, // Auto-detect semantic part. Ex: tag name, attribute name or attribute value
        Atom, // A piece of value, which should be taken in quotes. Usually contains few words.
        Text, // Any text outside of a markup.
        Comment, // comment
        EOF // End of file reached
    }
}
