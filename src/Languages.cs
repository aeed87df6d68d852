/*
 * Language codes numbered 0 to 4, each name ending in an underscore.
 */
using UnityEngine;

public enum Languages
{
    en_ = 0,
    it_ = 1,
    sp_ = 2,
    gr_ = 3,
    fr_ = 4
}
