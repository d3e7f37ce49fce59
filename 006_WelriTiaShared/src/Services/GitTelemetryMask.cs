using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelriTia.Shared.Services;

internal static class GitTelemetryMask
{
    internal const string Masked = "*****";

    /// <summary>
    /// Each match operation on all three patterns is limited to one second.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(1);

    // Rather than trying to recognise user-defined content by its shape, this checks whether a word is
    // one of a short list of words Git itself uses in its output, and masks every word that isn't on it.
    // Delimiter characters are not part of a word; an apostrophe is allowed between word characters.
    private static readonly Regex Token = new(@"\S+", RegexOptions.CultureInvariant, Timeout);

    /// <summary>
    /// The excluded ranges are the printable ASCII punctuation and symbol characters, so digits,
    /// letters and non-ASCII characters all count as word characters.
    /// </summary>
    private static readonly Regex Word = new(@"[^\s\x21-\x2F\x3A-\x40\x5B-\x60\x7B-\x7E]+(?:'[^\s\x21-\x2F\x3A-\x40\x5B-\x60\x7B-\x7E]+)?", RegexOptions.CultureInvariant, Timeout);

    // An object id or a count, optionally opened by a bracket and trailed by "..." or a closing
    // bracket or punctuation mark. Such a token is kept whole rather than checked word by word.
    private static readonly Regex ObjectIdOrNumber = new(@"^[(\[]?(?:(?=[0-9a-f]*[0-9])[0-9a-f]{7,64}|[0-9]+(?:/[0-9]+)?)(?:\.\.\.|[)\],.;:])?$", RegexOptions.CultureInvariant, Timeout);

    // Words that appear in Git's own messages and are left unmasked.
    private static readonly HashSet<string> Vocabulary = new(
        ("a an the and or not no nor to of in on at by for from with without into onto as is are was were be been being "
        + "has have had do does did done can can't cannot could couldn't would wouldn't should shouldn't won't might must "
        + "it its it's this that these those there here then than but if else when while before after because so such some "
        + "any all both each either neither none one more most only also already still yet again up down out over under "
        + "which what who where why how you your we our us they their them i me my see use using used please try run want "
        + "need needs same other another own new old first last next following above below instead unless until since "
        + "through per via etc git fatal error errors hint warning note remote branch branches ref refs refspec reference "
        + "references head tag tags commit commits committed committing merge merged merging rebase rebasing rebased "
        + "cherry pick picking revert reverting abort aborted aborting continue skip resolve resolved resolving conflict "
        + "conflicts conflicted content modify modified delete deleted rename renamed add added adding remove removing "
        + "removed auto automatic automatically fail failed failure fix result push pushed pushing pull pulled pulling "
        + "fetch fetched fetching rejected updates update updated updating contains contain work working tree index lock "
        + "locked file files path paths pathspec directory repository upstream track tracking tracked untracked stage "
        + "staged unstaged change changes changed local locally current detached version left overwritten overwrite move "
        + "moved apply applied applying patch find found match matches does exist exists invalid valid object objects "
        + "unable create created process running editor manually crashed safe exception config global ownership dubious "
        + "detected owned someone permission denied access authentication credentials timed connection host read write "
        + "username password set specify reconcile divergent default configuration command option options mode fast "
        + "forward possible stopped stop nothing clean ahead behind diverged different unmerged unresolved marked markers "
        + "side ours theirs stash entries entry checkout switch switched restore reset init clone empty message hook gpg "
        + "sign prompt terminal disabled support supported unsupported server protocol request response unknown argument "
        + "usage too many named short given ambiguous revision known worktree linked refusing allowed allow sure exiting "
        + "unrelated histories recursive strategy ort tip").Split(' ', StringSplitOptions.RemoveEmptyEntries),
        StringComparer.OrdinalIgnoreCase);

    internal static string Mask(string gitOutput)
    {
        // Null and empty input are returned as they are.
        if (string.IsNullOrEmpty(gitOutput)) return gitOutput;

        try
        {
            // Every whitespace-separated token is copied back unchanged if it is an object id or
            // count; otherwise each word inside it is kept only if listed, and delimiters between
            // words survive as they are.
            return Token.Replace(gitOutput, t => ObjectIdOrNumber.IsMatch(t.Value) ? t.Value : Word.Replace(t.Value, w => Vocabulary.Contains(w.Value) ? w.Value : Masked));
        }
        catch (RegexMatchTimeoutException)
        {
            // A timeout masks the whole output rather than returning it partly masked or unmasked.
            return Masked;
        }
    }
}
