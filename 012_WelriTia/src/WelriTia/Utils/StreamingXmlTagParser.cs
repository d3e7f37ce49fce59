using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace WelriTia.Utils;

/// <summary>
/// Streaming parser that reports only the listed tags. Other markup is passed through as regular
/// content, and the state carries across chunks.
/// </summary>
public class StreamingXmlTagParser
{
    private readonly string[] _tags;
    private readonly StringBuilder _tagBuffer = new StringBuilder();
    private bool _insideOpeningTag;
    private bool _insideClosingTag;
    private bool _insideTag;
    private string _currentTag;
    private readonly int _maxTagLength;

    // Event callbacks
    public event Action<string> OnRegularContent;
    public event Action<string, Dictionary<string, string>> OnTagStart;
    public event Action<string> OnTagContent;
    public event Action<string> OnTagEnd;

    public StreamingXmlTagParser(string[] tags)
    {
        _tags = tags;
        // An empty tag array throws here. The longest name decides when a partial opening tag has
        // been buffered long enough to judge.
        _maxTagLength = tags.Max(t => t.Length);
    }

    public void ProcessChunk(string chunk)
    {
        int position = 0;

        while (position < chunk.Length)
        {
            // A '<' seen inside a tag is buffered up to '>'. If it is not the closing tag of the
            // current tag, it is reported as tag content and the tag stays open.
            if (_insideClosingTag)
            {
                var remaining = chunk.Substring(position);
                
                // Look for the end of the current tag ">"
                var tagEndIndex = remaining.IndexOf('>');
                // A new '<' before that '>' makes the buffered '<' tag content; the scan restarts there.
                var nextStart = remaining.IndexOf('<', _tagBuffer.Length == 0 ? 1 : 0);
                if (nextStart >= 0 && (tagEndIndex < 0 || nextStart < tagEndIndex))
                {
                    OnTagContent?.Invoke(_tagBuffer.Append(remaining, 0, nextStart).ToString());
                    _tagBuffer.Clear();
                    position += nextStart;
                    continue;
                }
                if (tagEndIndex >= 0)
                {
                    _tagBuffer.Append(remaining.Substring(0, tagEndIndex + 1));
                    string extractedTag = _tagBuffer.ToString();

                    // Check if the extracted tag is the matching closing tag (</TAG>)
                    var match = Regex.Match(extractedTag, @"</(\w+)>");
                    if (match.Success)
                    {
                        string closingTag = match.Groups[1].Value;
                        if (closingTag == _currentTag)
                        {
                            OnTagEnd?.Invoke(_currentTag);
                            _insideTag = false;
                            _insideClosingTag = false;
                            _currentTag = null;
                            _tagBuffer.Clear();
                        }
                        else
                        {
                            // Not closing our current tag, must be tag content
                            OnTagContent?.Invoke(extractedTag);
                            _insideClosingTag = false;
                            _tagBuffer.Clear();
                        }
                    }
                    else
                    {
                        OnTagContent?.Invoke(extractedTag);
                        _insideClosingTag = false;
                        _tagBuffer.Clear();
                    }
                    position += tagEndIndex + 1;
                }
                else
                {
                    _tagBuffer.Append(remaining);
                    break;
                }
            }
            
            else if (!_insideOpeningTag && !_insideTag)
            {
                // We are in regular text mode. Check for '<' indicating the start of a tag.
                var remaining = chunk.Substring(position);
                var tagStart = remaining.IndexOf('<');
                if (tagStart >= 0)
                {
                    if (tagStart > 0)
                    {
                        string regularText = remaining.Substring(0, tagStart);
                        OnRegularContent?.Invoke(regularText);
                    }
                    _tagBuffer.Clear();
                    _insideOpeningTag = true;
                    _currentTag = null;
                    // The position is left at the '<' so the opening-tag branch buffers it on the
                    // next loop pass.
                    position += tagStart;
                }
                else
                {
                    OnRegularContent?.Invoke(remaining);
                    break;
                }
            }
            
            else if (_insideOpeningTag)
            {
                // We are inside an opening tag. Append to buffer until we reach '>' or until its clear that the tag is not in our _tags array.
                var remaining = chunk.Substring(position);
                var tagEnd = remaining.IndexOf('>');
                if (tagEnd >= 0)
                {
                    _tagBuffer.Append(remaining.Substring(0, tagEnd + 1));
                    string extractedTag = _tagBuffer.ToString();
                    // Parse tag name from the extracted string, e.g. "<bold>" yields "bold"
                    if(_currentTag == null)
                    {
                        // A second character that is not a letter, as in "</", "<!" or "< ", means
                        // this is not an opening tag.
                        if(extractedTag.Length >= 2 && !Char.IsAsciiLetter(extractedTag[1]))
                        {
                            // This is not a valid tag, so just treat it as regular content
                            _insideOpeningTag = false;
                            OnRegularContent?.Invoke(extractedTag);
                            _tagBuffer.Clear();
                            position += tagEnd + 1;
                            continue;
                        }
                        
                        var spaceIndex = extractedTag.IndexOf(' ');
                        var closeTagIndex = extractedTag.IndexOf('>');
                        // The name ends at the first space or '>'. A trailing '/' from "<br/>" is
                        // trimmed.
                        var tagName = extractedTag.Substring(1, Math.Min(spaceIndex >= 0 ? spaceIndex - 1 : int.MaxValue, closeTagIndex - 1)).TrimEnd('/');
                        
                        if (!_tags.Contains(tagName))
                        {
                            // This is not a valid tag, so just treat it as regular content
                            _insideOpeningTag = false;
                            OnRegularContent?.Invoke(extractedTag);
                            _tagBuffer.Clear();
                            position += tagEnd + 1;
                            continue;
                        }
                        _currentTag = tagName;
                    }
                    _insideOpeningTag = false;
                    // A self-closing tag never enters tag mode and ends right after its start
                    // event.
                    _insideTag = !extractedTag.EndsWith("/>");

                    var attributeStartIndex = extractedTag.IndexOf(' ');
                    var attributeString = attributeStartIndex >= 0 ? extractedTag.Substring(attributeStartIndex + 1).TrimEnd('>', '/') : null;
                    var attributes = ParseAttributes(attributeString);

                    OnTagStart?.Invoke(_currentTag, attributes);
                    
                    if (!_insideTag)
                    {
                        // If the tag is self-closing, trigger the OnTagEnd event immediately
                        OnTagEnd?.Invoke(_currentTag);
                        _currentTag = null;
                    }

                    _tagBuffer.Clear();
                    position += tagEnd + 1;
                }
                else
                {
                    _tagBuffer.Append(remaining);
                    // Once the name is known, the remaining attribute text only waits for '>' in a
                    // later chunk.
                    if(_currentTag != null)
                    {
                        // We already got the tag name, so any other characters must be attributes
                        break;
                    }
                    
                    var buffer = _tagBuffer.ToString();
                    
                    if(buffer.Length >= 2 && !Char.IsAsciiLetter(buffer[1]))
                    {
                        // This is not a valid tag, so just treat it as regular content
                        _insideOpeningTag = false;
                        OnRegularContent?.Invoke(buffer);
                        _tagBuffer.Clear();
                        // The rest of the chunk was already appended to the buffer, so it is
                        // emitted together and the loop ends.
                        position = chunk.Length;                            
                        break;
                    }
                    // Too short to rule out a listed name, so the next chunk is awaited. With tags
                    // "b" and "table", "<b" waits until 7 characters are buffered.
                    if(buffer.Length < _maxTagLength + 2) // +2 for < and >
                    {
                        // Not enough characters to determine if this is a valid tag
                        break;
                    }

                    var spaceIndex = buffer.IndexOf(' ');
                    // Without a space, text that came after '>' in an earlier buffering step could
                    // be part of this name, so the match fails and everything goes out as regular
                    // content.
                    var tagName = spaceIndex >= 0 ? buffer.Substring(1, spaceIndex - 1) : buffer.Substring(1).TrimEnd('>', '/');
                    if(!_tags.Contains(tagName))
                    {
                        // This is not a valid tag, so just treat it as regular content
                        _insideOpeningTag = false;
                        OnRegularContent?.Invoke(buffer);
                        _tagBuffer.Clear();
                        position = chunk.Length;
                        break;
                    }
                    
                    // The accepted name is kept so later chunks skip the name check and only
                    // complete the tag.
                    _currentTag = tagName;

                    break;
                }
            }
            
            else if (_insideTag)
            {
                // We are inside a tag. Check for closing tag start "</"
                var remaining = chunk.Substring(position);
                
                var closingTagStart = remaining.IndexOf('<');
                if (closingTagStart >= 0)
                {
                    if (closingTagStart > 0)
                    {
                        string tagContent = remaining.Substring(0, closingTagStart);
                        OnTagContent?.Invoke(tagContent);
                    }
                    // The position stays at the '<', which the closing-tag branch then buffers.
                    _tagBuffer.Clear();
                    _insideClosingTag = true;
                    position += closingTagStart;
                }
                else
                {
                    OnTagContent?.Invoke(remaining);
                    break;
                }
            }
        }
    }

    // Call Flush() when the stream ends to emit any pending content
    public void Flush()
    {
        // A half-read opening or closing tag is emitted as plain text. Text buffered while inside
        // a tag goes out as tag content.
        string pending = _tagBuffer.ToString();
        if (!string.IsNullOrEmpty(pending))
        {
            if (_insideTag && !_insideOpeningTag && !_insideClosingTag)
            {
                OnTagContent?.Invoke(pending);
            }
            else
            {
                OnRegularContent?.Invoke(pending);
            }
        }
        Reset();
    }

    public void Reset()
    {
        // Reset internal state
        _tagBuffer.Clear();
        _insideOpeningTag = false;
        _insideClosingTag = false;
        _insideTag = false;
        _currentTag = null;
    }
    
    /// <summary>
    /// Accepts key="v", key='v' or key=v where v is word characters only. A later duplicate key
    /// overwrites an earlier one. A null or blank input gives an empty dictionary.
    /// </summary>
    private Dictionary<string, string> ParseAttributes(string attributeString)
    {
        // Parse attributes like: name="bold" or size='large'
        var attributes = new Dictionary<string, string>();
    
        if (string.IsNullOrWhiteSpace(attributeString))
            return attributes;

        // Match key-value pairs with regex like: key="value" or key='value'
        string pattern = @"(\w+)\s*=\s*([""'])([^""']*?)\2|(\w+)\s*=\s*(\w+)";
        var matches = Regex.Matches(attributeString.Trim(), pattern);
        
        foreach (Match match in matches)
        {
            string key, value;
            
            if (match.Groups[1].Success) // Quoted value
            {
                key = match.Groups[1].Value;
                value = match.Groups[3].Value;
            }
            else // Non-quoted value
            {
                key = match.Groups[4].Value;
                value = match.Groups[5].Value;
            }
            
            attributes[key] = value;
        }
        
        return attributes;
    }
}
