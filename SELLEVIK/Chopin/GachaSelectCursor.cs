/*
 * Selection cursor made of three shape objects under one root. Setup finds the shapes by name and
 * hides the root. ShowCursor moves the root under a target and shows only the requested shape.
 * Setup must run first, and until all three shapes have been found ShowCursor does nothing.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin;
using UnityEngine.Assertions;

namespace SELLEVIK.Chopin
{
public class GachaSelectCursor
{

    public enum Type
    {
        NONE,
        QUADRANGLE, CIRCLE, FAITH
    }

    private Transform root_;
    private GameObject quadrangle_cursor_;
    private GameObject circle_cursor_;
    private GameObject faith_cursor_;

    public void Setup(Transform root)
    {
        root_ = root;

        root_.TryFind("frame_var", (trans) => {
            circle_cursor_ = trans.gameObject;
        });

        root_.TryFind("frame_sq_var", (trans) => {
            quadrangle_cursor_ = trans.gameObject;
        });

        root_.TryFind("frame_faith_var", (trans) => {
            faith_cursor_ = trans.gameObject;
        });

        HideCursor();
    }

    public void ShowCursor(Transform target, Type type)
	{
		if (root_ == null 
            || circle_cursor_ == null 
            || quadrangle_cursor_ == null 
            || faith_cursor_ == null)
			return;
		
		// Passing false keeps the root's local position, rotation and scale, so the cursor sits at
		// the same offset under each new target.
		root_.SetParent(target, false);

        circle_cursor_.SetActive(false);
        quadrangle_cursor_.SetActive(false);
        faith_cursor_.SetActive(false);
        // Type.NONE leaves all three shapes hidden but still shows the root.
        if (type == Type.CIRCLE)
        {
            circle_cursor_.SetActive(true);
        }
        else if (type == Type.QUADRANGLE)
        {
            quadrangle_cursor_.SetActive(true);
        }
        else if (type == Type.FAITH)
        {
            faith_cursor_.SetActive(true);
        }

        root_.gameObject.SetActive(true);
	}

    public void HideCursor()
    {
        if (root_ != null)
            root_.gameObject.SetActive(false);
    }
}
}
