/*
 * Runs one input through an ordered chain of transformers, each receiving the result of the one
 * before, and the batch overload applies that chain to each input lazily.
 */
namespace WelriTia.SemanticBridge.Orchestration;

using System.Collections.Generic;
using System.Linq;
using WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// Orchestrates a chain of transformers over inputs of any type <typeparamref name="T"/>.
/// </summary>
/// <typeparam name="T">Input type to transform.</typeparam>
public sealed class TransformationOrchestrator<T>
{
    private readonly IReadOnlyList<ITransformer<T>> _transformers;

    public TransformationOrchestrator(IEnumerable<ITransformer<T>> transformers)
    {
        // Keeps the sequence as is when it is already a read-only list, and otherwise materialises
        // it once so that every run sees the same transformers.
        _transformers = transformers as IReadOnlyList<ITransformer<T>>
                        ?? transformers.ToList();
    }

    public TransformationResult<T> Run(T input)
    {
        // The chain is seeded with the input and null, so with no transformers this seed is
        // returned unchanged.
        var result = new TransformationResult<T>(input, null);

        return _transformers.Aggregate(
            result,
            (current, transformer) => transformer.Transform(current));
    }

    public IEnumerable<TransformationResult<T>> Run(IEnumerable<T> inputs)
    {
        return inputs.Select(Run);
    }
}

public interface ITransformer<T>
{
    TransformationResult<T> Transform(TransformationResult<T> input);
}
