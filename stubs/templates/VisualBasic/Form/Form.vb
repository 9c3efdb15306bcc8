Namespace $rootnamespace$
    Partial Public Class $safeitemname$
        Inherits System.Windows.Forms.Form
    End Class
End Namespace
