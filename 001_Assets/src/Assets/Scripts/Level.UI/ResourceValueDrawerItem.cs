/*
 * Spawns a short-lived floating label that shows a signed resource amount with its icon, shrinks
 * and lifts it, then gives the object back to the prefab cache. Both public Show overloads reduce
 * their input to a resource name and a count and pass them to one private routine. The tween's
 * completion callback releases the instance, so each Show call ends with the item leaving the
 * scene.
 */
using Belmera.Game.Resources;
using TMPro;
using UnityEngine;
using Belmera.Utils.Cache;
using Belmera.Game.TaskManagement;
using Belmera.Utils.Singleton;
using DG.Tweening;
using UnityEngine.UI;

namespace Level
{
    public class ResourceValueDrawerItem : MonoBehaviour
    {
        private TextMeshProUGUI _text;
        /// <summary>
        /// When set, the sign's colour comes from the red or green field and is applied to the
        /// whole text, instead of through a rich-text colour tag.
        /// </summary>
        public bool useOverColor = false;

        public Color red;
        public Color green;

        void Awake()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        public void Show(ResourceValue resourceValue, string color, float animationDuration)
        {
            Show(resourceValue.Resource.name, resourceValue.Count, color, animationDuration);
        }

        public void Show(TaskCost taskCost, string color, float animationDuration)
        {
            Show(taskCost.Resource.name, taskCost.ResourceCount, color, animationDuration);
        }
        
        /// <summary>
        /// Only Tooltip.RED_COLOR gets a "-" sign and only Tooltip.GREEN_COLOR a "+"; any other
        /// colour string shows the bare count. The label starts at scale 2 and ends at 0.5 while
        /// moving 100 units up, both over animationDuration.
        /// </summary>
        private void Show(string resourceName, float resourceCount, string color, float animationDuration)
        {
            transform.localScale = Vector3.one * 2;
            string plusMinus;
            switch (color)
            {
                case Tooltip.RED_COLOR:
                    plusMinus = "-";
                    if (useOverColor)
                    {
                        _text.color = red;
                    }
                    break;
                case Tooltip.GREEN_COLOR:
                    plusMinus = "+";
                    if (useOverColor)
                    {
                        _text.color = green;
                    }
                    break;
                default:
                    plusMinus = "";
                    break;
            }
            // The sprite tag finds the icon by resource name in the text's sprite asset. For
            // RED_COLOR and a count of 5, the visible text is "-", then the icon, then "5".
            _text.text = $"<color=#{color}>{plusMinus}<sprite=\"{resourceName}\" index=0>{resourceCount}</color>";
            if (useOverColor)
            {
                _text.text = $"{plusMinus}<sprite=\"{resourceName}\" index=0>{resourceCount}";
            }
            Sequence tween = DOTween.Sequence();
            tween.onComplete += OnHidden;
            tween
                .Append(
                    transform.DOScale(0.5f, animationDuration)
                )
                .Join(
                    transform.DOMoveY(transform.position.y + 100, animationDuration)
                );
            tween.Play();
        }

        private void OnHidden()
        {
            // Runs once the tween ends and returns this object to the cache; nothing happens if no
            // cache instance exists.
            PrefabsCache.Instance?.FreeCachedInstance(GetComponent<CachablePrefab>());
        }
    }
}
