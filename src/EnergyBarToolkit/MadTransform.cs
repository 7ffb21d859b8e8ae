/*
 * Creates and finds components in a Unity transform hierarchy: creation parents a new or cloned
 * GameObject under a transform, and searches walk descendants depth-first or ancestors upward,
 * filtered by the nested Predicate delegate.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EnergyBarToolkit {
	public class MadTransform {

		public delegate bool Predicate<T>(T t);

		public static T CreateChild<T>(Transform parent, string name) where T : Component {
			T component = new GameObject(name) {
				transform = {
					parent = parent
				}
			}.AddComponent<T>();

			return component;
		}

		/// <summary>
		/// Clones the component's whole GameObject and returns the T found by GetComponent on the
		/// clone's root object.
		/// </summary>
		public static T CreateChild<T>(Transform parent, string name, T component) where T : Component {
			GameObject child = CreateChild(parent, name, component.gameObject);
			return child.GetComponent<T>();
		}

		public static GameObject CreateChild(Transform parent, string name, GameObject prefab) {
			GameObject child = null;

			child = Object.Instantiate(prefab) as GameObject;
			child.transform.parent = parent;
			child.name = name;

			return child;
		}

		public static T FindChild<T>(Transform parent) where T : Component {
			return FindChild<T>(
				parent,
				delegate (T child) {
					return true;
				}
			);
		}

		public static T FindChild<T>(Transform parent, Predicate<T> predicate) where T : Component {
			int childCount = parent.GetChildCount();

			for (int index = 0; index < childCount; index++) {
				Transform childTransform = parent.GetChild(index);

				T sibling = childTransform.GetComponent<T>();
				if ((sibling != null) && predicate(sibling)) {
					return sibling;
				}

				// A child is tested before its own subtree, and that subtree before the next
				// sibling, so the first match in depth-first pre-order wins; the starting parent
				// itself is never tested.
				T fromDeep = FindChild(childTransform, predicate);
				if (fromDeep != null) {
					return fromDeep;
				}
			}

			return null;
		}


		public static List<T> FindChildren<T>(Transform parent) where T : Component {
			return FindChildren<T>(
				parent,
				delegate (T child) {
					return true;
				}
			);
		}

		public static List<T> FindChildren<T>(Transform parent, Predicate<T> predicate) where T : Component {
			List<T> list = new List<T>();

			int childCount = parent.GetChildCount();
			for (int index = 0; index < childCount; index++) {
				Transform childTransform = parent.GetChild(index);

				T sibling = childTransform.GetComponent<T>();
				if ((sibling != null) && predicate(sibling)) {
					list.Add(sibling);
				}
				// Descendants are appended right after their ancestor, giving the same pre-order
				// as FindChild; the list is empty when nothing matches.
				list.AddRange(FindChildren<T>(childTransform, predicate));
			}

			return list;
		}

		public static T FindParent<T>(Transform child) where T : Component {
			// Starts at child.parent, so a T on the child itself is skipped; returns the nearest
			// ancestor's T, or null once the root is passed.
			for (Transform currentParent = child.parent; currentParent != null; currentParent = currentParent.parent) {
				T parent = currentParent.GetComponent<T>();
				if (parent != null) {
					return parent;
				}
			}
			return null;
		}

	}
}
