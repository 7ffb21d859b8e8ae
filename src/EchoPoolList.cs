/*
 * The pool that EchoPoolManager fills: every pooled EchoGameObject waiting to be taken out.
 */
using System.Collections.Generic;

public class EchoPoolList : List<EchoGameObject> {
}
