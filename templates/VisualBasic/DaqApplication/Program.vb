' Entry point that turns on visual styles before any window exists, then runs Form1 until it
' closes.
Namespace $safeprojectname$
    Module Program
        <System.STAThread>
        Sub Main()
            System.Windows.Forms.Application.EnableVisualStyles()
            System.Windows.Forms.Application.Run(New Form1())
        End Sub
    End Module
End Namespace
