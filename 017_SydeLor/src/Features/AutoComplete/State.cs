/*
 * Three internal autocomplete states: hidden, visible and filtering.
 */
namespace SydeLor.Features.AutoComplete;

enum State
{
    Hidden,
    Visible,
    Filtering
}
